using OpenQA.Selenium.Chrome;
using System;
using System.IO;

/// <summary>
/// One headless Chromium, started through Debian's ChromeDriver the way the example starts it,
/// shared by the tests and quit when they are done.
/// </summary>
public sealed class ChromeFixture : IDisposable
{
    public ChromeFixture()
    {
        Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        ChromeOptions options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking", "--no-first-run", "--user-data-dir=" + Path.Combine(Folder, "profile"));
        Driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
    }

    public ChromeDriver Driver { get; }

    /// <summary>A new empty folder for the browser's profile and the tests' files.</summary>
    public string Folder { get; }

    /// <summary>Opens a page made of the given HTML.</summary>
    public void Open(string html)
    {
        Driver.Navigate().GoToUrl("data:text/html;charset=utf-8," + Uri.EscapeDataString(html));
    }

    public void Dispose()
    {
        Driver.Quit();
        Directory.Delete(Folder, true);
    }
}
