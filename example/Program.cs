using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using System;
using System.IO;

/// <summary>
/// The library's example: starts Debian's headless Chromium through its ChromeDriver, opens a small
/// page, and prints what a few ElementHelper calls return.
/// </summary>
internal static class Program
{
    private static void Main()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        ChromeOptions options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking", "--no-first-run", "--user-data-dir=" + Path.Combine(folder, "profile"));
        ChromeDriver driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
        try
        {
            // The heading is added half a second after the page loads, so the first wait has to wait.
            string page = "<input id=name><script>setTimeout(function () { document.body.insertAdjacentHTML('afterbegin', '<h1 id=greeting>Hello</h1>'); }, 500);</script>";
            driver.Navigate().GoToUrl("data:text/html;charset=utf-8," + Uri.EscapeDataString(page));
            string file = Path.Combine(folder, "greeting.png");

            Console.WriteLine("WaitForPresence(greeting, 5 s): " + ElementHelper.WaitForPresence(driver, By.Id("greeting"), 5));
            Console.WriteLine("WaitThenSendKeys(name, \"Ada\"): " + ElementHelper.WaitThenSendKeys(driver, By.Id("name"), 5, "Ada"));
            Console.WriteLine("GetAttributeValue(name, value): " + ElementHelper.GetAttributeValue(driver, By.Id("name"), "value"));
            Console.WriteLine("GetElementText(greeting): " + ElementHelper.GetElementText(driver, By.Id("greeting")));
            Console.WriteLine("SaveElementScreenshot(greeting): " + ElementHelper.SaveElementScreenshot(driver, By.Id("greeting"), file, 0) + ", " + file);
        }
        finally
        {
            driver.Quit();
        }
    }
}
