/*
 * Checks vAjax.aspx over plain HTTP. Mode 0 loads a named control into a form, mode 1 posts field
 * values and runs the clicked control, and bad queries return "vAjax Error" messages. It also
 * checks that Default.aspx renders loadControl calls. One static HttpClient serves every test, and
 * Site is shared with the browser tests.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xunit;

namespace vAjax.Tests
{
    // Speaks HTTP to the site that ./run serves from web/ at 127.0.0.1:8080.
    public class EndpointTests
    {
        internal const string Site = "http://127.0.0.1:8080/";
        static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// GetStringAsync throws on a non-success status, so the error checks that use it expect
        /// their messages in a success response.
        /// </summary>
        static Task<string> Get(string path) => Client.GetStringAsync(Site + path);

        /// <summary>
        /// Takes alternating names and values, so the count must be even; ("mode", "1", "ucName",
        /// "Hello") becomes mode=1 and ucName=Hello.
        /// </summary>
        static async Task<string> Post(params string[] pairs)
        {
            var fields = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < pairs.Length; i += 2)
                fields.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            // The body is read whatever the status code, since PostAsync does not throw on
            // failure.
            var response = await Client.PostAsync(Site + "vAjax.aspx", new FormUrlEncodedContent(fields));
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task LoadRendersTheControlInAFormWithItsPostButtonsPointedBack()
        {
            string html = await Get("vAjax.aspx?mode=0&ucName=Hello&phId=ph1");

            Assert.StartsWith("<form", html.Trim());
            Assert.Contains("id=\"Name\"", html);
            Assert.Contains("IsPostBack False", html);
            // Expects two matches, one for PostButton and one for PostLink, each calling
            // postControl with the control name and placeholder; &#39; is an HTML-encoded quote.
            Assert.Equal(2, Regex.Matches(html, "postControl\\(this, &#39;Hello&#39;, this.id, &#39;ph1&#39;\\)").Count);
        }

        [Fact]
        public async Task PostAppliesTheFieldsAndRunsTheClickedButton()
        {
            string html = await Post("mode", "1", "ucName", "Hello", "phId", "ph1", "ctrlId", "PostButton",
                "Name", "Bob", "Agree", "on", "Color", "blue", "Secret", "s2");
            // No who field is posted, so it shows empty. Name is already Bob when the control
            // reports Loaded.
            Assert.Contains("Loaded, IsPostBack True, who , Name Bob", html);
            Assert.Contains("Name Bob, Agree True, Color blue, Secret s2, IsPostBack True", html);
            Assert.Contains("value=\"Bob\"", html);

            // The value "agree" still counts as checked, not only "on".
            html = await Post("mode", "1", "ucName", "Hello", "phId", "ph1", "ctrlId", "PostLink", "Agree", "agree");
            Assert.Contains("Agree True", html);

            // An empty Agree counts as unchecked, and fields left out fall back to red and s1.
            html = await Post("mode", "1", "ucName", "Hello", "phId", "ph1", "ctrlId", "PostLink", "Agree", "");
            Assert.Contains("Name , Agree False, Color red, Secret s1, IsPostBack True", html);
        }

        /// <summary>
        /// Missing or empty ucName and phId give the same message in both modes, and an unlisted
        /// name fails the ControlsList.xml lookup.
        /// </summary>
        [Theory]
        [InlineData("", "The request was unknown.")]
        [InlineData("?mode=0&phId=ph1", "No control is specified for loading.")]
        [InlineData("?mode=1&ucName=&phId=ph1", "No control is specified for loading.")]
        [InlineData("?mode=0&ucName=Hello", "No PlaceHolder is specified.")]
        [InlineData("?mode=1&ucName=Hello&phId=", "No PlaceHolder is specified.")]
        [InlineData("?mode=0&ucName=Nope&phId=ph1", "Could not find the specified control in the ~/ControlsList.xml file")]
        public async Task BadRequestsGetTheirErrors(string query, string message)
        {
            Assert.Contains("vAjax Error: " + message, await Get("vAjax.aspx" + query));
        }

        [Fact]
        public async Task TypeSetsTheContentType()
        {
            // The type query value becomes the response media type.
            var response = await Client.GetAsync(Site + "vAjax.aspx?mode=0&ucName=Hello&phId=ph1&type=text/html");
            Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
        }

        [Fact]
        public async Task PageRendersTheLoadControls()
        {
            string html = await Get("Default.aspx");

            Assert.Contains("<input value=\"Load Hello\" class=\"\" type=\"button\" onclick=\"loadControl(&#39;Hello&#39;, &#39;ph1&#39;, &#39;who\\u003dBob&#39;);", html);
            Assert.Contains("<a class=\"\" type=\"button\" href=\"#\" onclick=\"loadControl(&#39;Greet&#39;, &#39;ph2&#39;, &#39;&#39;);", html);
            Assert.DoesNotContain("Hidden load", html);
            Assert.Contains("loadControl('Greet', 'ph3', 'who\\u003dAnn\\u0026x\\u003d\\u00271\\u0027');", html);
        }
    }
}
