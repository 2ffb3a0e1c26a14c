/*
 * Drives a headless browser through Default.aspx, waiting after each click for the expected text
 * to appear in a placeholder or result element. All steps share one WebDriverWait and the shows
 * helper. They must run in order, because the later posts rely on the name typed and the colour
 * chosen earlier.
 */
using System;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;
using Xunit;

namespace vAjax.Tests
{
    // Clicks through Default.aspx in Debian's headless Chromium, against the site that ./run serves.
    public class BrowserTests
    {
        [Fact]
        public void ButtonsLoadAndPostTheControlsInThePage()
        {
            var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
            options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking",
                "--disable-component-update", "--disable-sync", "--no-first-run");
            using var driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
            var wait = new WebDriverWait(driver, TimeSpan.FromSeconds(20));
            // Ignoring stale references lets the wait keep polling when a placeholder's contents
            // are replaced between finding an element and reading its text.
            wait.IgnoreExceptionTypes(typeof(StaleElementReferenceException));
            Func<string, string, bool> shows = (id, text) => driver.FindElement(By.Id(id)).Text.Contains(text);

            driver.Navigate().GoToUrl(EndpointTests.Site + "Default.aspx");
            // ph3 fills on page load without a click, so this confirms the page scripts ran before
            // any button is used.
            wait.Until(d => shows("ph3", "Hello, Ann"));

            driver.FindElement(By.CssSelector("input[value='Load Hello']")).Click();
            wait.Until(d => shows("ph1", "IsPostBack False, who Bob"));

            driver.FindElement(By.Id("Name")).SendKeys("Zoe");
            driver.FindElement(By.Id("Agree")).Click();
            driver.FindElement(By.CssSelector("#Color option[value='blue']")).Click();
            driver.FindElement(By.Id("PostButton")).Click();
            wait.Until(d => shows("Result", "Name Zoe, Agree True, Color blue, Secret s1, IsPostBack True"));

            // Clicking Agree again unchecks it. The post through the link must then report Agree
            // False, while Name and Color keep their earlier values.
            driver.FindElement(By.Id("Agree")).Click();
            driver.FindElement(By.Id("PostLink")).Click();
            wait.Until(d => shows("Result", "Name Zoe, Agree False, Color blue"));
        }
    }
}
