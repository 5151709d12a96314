/*
 * Tests ElementHelper against the one headless Chromium that ChromeFixture shares across the
 * class. Each test first loads its own data-URL page through chrome.Open, so it never depends on a
 * page an earlier test left open. Many pages change 500 ms after loading, either through Later or
 * through their own setTimeout. A zero wait then sees the page before the change, and a 5 wait
 * sees it after. Results are checked through the driver, through Value, or through files saved in
 * chrome.Folder.
 */
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

/// <summary>
/// One test a job of ElementHelper, each on a small page in the shared headless Chromium, with the
/// failures that the helper turns into false, null or an empty string.
/// </summary>
public class ElementHelperTests : IClassFixture<ChromeFixture>
{
    /// <summary>
    /// chrome is kept for Open and Folder, and driver is the same browser as chrome.Driver, so
    /// every test in the class drives one window.
    /// </summary>
    private readonly ChromeFixture chrome;
    private readonly ChromeDriver driver;

    public ElementHelperTests(ChromeFixture chrome)
    {
        this.chrome = chrome;
        driver = chrome.Driver;
    }

    /// <summary>HTML that adds the given HTML to the page half a second after it loads.</summary>
    private static string Later(string html)
    {
        // Nodes inside a template are not part of the document, so locators cannot find them until
        // the timer appends the template's content to body. For example, Later("<p id=late>") has
        // no late element at time 0 and has one after about 500 ms.
        return "<template id=later>" + html + "</template><script>setTimeout(function () { document.body.appendChild(document.getElementById('later').content); }, 500);</script>";
    }

    /// <summary>
    /// Reads the live value property, which shows typed text, rather than the markup's value
    /// attribute; the id must exist, or the script fails on null.
    /// </summary>
    private string Value(string id)
    {
        return (string)driver.ExecuteScript("return document.getElementById(arguments[0]).value;", id);
    }

    [Fact]
    public void WaitsForOneElementsStateAndGivesFalseWhenTimeRunsOut()
    {
        // After 500 ms, added appears, shown becomes displayed, enabled loses disabled and gets
        // the value 'v', hide is hidden and remove leaves the page. Only stay never changes.
        string page = "<input id=shown style=display:none><input id=enabled disabled><div id=hide>h</div><div id=remove>r</div><div id=stay>s</div>"
            + "<script>setTimeout(function () { document.body.insertAdjacentHTML('beforeend', '<p id=added></p>');"
            + " document.getElementById('shown').style.display = ''; var e = document.getElementById('enabled'); e.disabled = false; e.value = 'v';"
            + " document.getElementById('hide').style.display = 'none'; document.getElementById('remove').remove(); }, 500);</script>";
        // Each entry takes the wait time and names the element whose state changes at 500 ms. The
        // two WaitForDisplayedAndEnabled entries each start with one of the two conditions
        // failing: shown is hidden, and enabled is disabled.
        Dictionary<string, Func<int, bool>> waits = new Dictionary<string, Func<int, bool>>
        {
            ["WaitForPresence"] = time => ElementHelper.WaitForPresence(driver, By.Id("added"), time),
            ["WaitForDisplayed"] = time => ElementHelper.WaitForDisplayed(driver, By.Id("shown"), time),
            ["WaitForEnabled"] = time => ElementHelper.WaitForEnabled(driver, By.Id("enabled"), time),
            ["WaitForDisplayedAndEnabled on a hidden element"] = time => ElementHelper.WaitForDisplayedAndEnabled(driver, By.Id("shown"), time),
            ["WaitForDisplayedAndEnabled on a disabled element"] = time => ElementHelper.WaitForDisplayedAndEnabled(driver, By.Id("enabled"), time),
            ["WaitForNonEmptyValue"] = time => ElementHelper.WaitForNonEmptyValue(driver, By.Id("enabled"), time),
            // Only sec sets the wait: the 60 s time must not keep the first call waiting.
            ["WaitForPresenceWithin"] = sec => ElementHelper.WaitForPresenceWithin(driver, By.Id("added"), 60, sec),
            ["WaitForInvisible on a hidden element"] = time => ElementHelper.WaitForInvisible(driver, By.Id("hide"), time),
            ["WaitForInvisible on a removed element"] = time => ElementHelper.WaitForInvisible(driver, By.Id("remove"), time),
        };
        // The page is reopened for every entry so that the 500 ms timer starts again. A zero wait
        // must come back false before the change, and a 5 wait must outlast it and come back true.
        foreach (KeyValuePair<string, Func<int, bool>> wait in waits)
        {
            chrome.Open(page);
            Assert.False(wait.Value(0), wait.Key + " before the change");
            Assert.True(wait.Value(5), wait.Key + " after the change");
        }
        // stay is never hidden or removed, so waiting for it to become invisible runs out the 1
        // wait and gives false.
        Assert.False(ElementHelper.WaitForInvisible(driver, By.Id("stay"), 1));
    }

    [Fact]
    public void WaitsForTheFirstDisplayedOfSeveralLocators()
    {
        // Both helpers take a list of locators and give back one of those same By objects, or null
        // when none is found.
        Dictionary<string, Func<List<By>, int, By>> waits = new Dictionary<string, Func<List<By>, int, By>>
        {
            ["WaitForAnyPresent"] = (locators, time) => ElementHelper.WaitForAnyPresent(driver, locators, time),
            ["WaitForAnyDisplayed"] = (locators, time) => ElementHelper.WaitForAnyDisplayed(driver, locators, time),
        };
        foreach (KeyValuePair<string, Func<List<By>, int, By>> wait in waits)
        {
            // shown is displayed, hidden is present but not displayed, and late is added after 500
            // ms.
            chrome.Open("<button id=shown>Go</button><i id=hidden style=display:none>x</i>" + Later("<p id=late>late</p>"));
            List<By> missingHiddenLate = new List<By> { By.Id("nope"), By.Id("hidden"), By.Id("late") };
            // Assert.Same requires the very locator from the list. Both helpers are expected to
            // pass over nope and hidden and return late once it is added.
            Assert.Same(missingHiddenLate[2], wait.Value(missingHiddenLate, 5));
            List<By> missingShownLate = new List<By> { By.Id("nope"), By.Id("shown"), By.Id("late") };
            // With a zero wait, shown is already displayed, so the second locator comes back at
            // once even though late is not there yet.
            Assert.Same(missingShownLate[1], wait.Value(missingShownLate, 0));
            // Neither a missing element nor a hidden one counts, so the result is null.
            Assert.Null(wait.Value(new List<By> { By.Id("nope"), By.Id("hidden") }, 0));
        }
    }

    [Fact]
    public void ChecksAnElementsStateNow()
    {
        // on has the classes "x big", off is disabled, and hidden is present but not displayed.
        chrome.Open("<input id=on class='x big'><input id=off disabled><input id=hidden style=display:none>");
        Assert.True(ElementHelper.IsPresent(driver, By.Id("hidden")));
        Assert.False(ElementHelper.IsPresent(driver, By.Id("nope")));
        Assert.True(ElementHelper.IsDisplayed(driver, By.Id("on")));
        Assert.False(ElementHelper.IsDisplayed(driver, By.Id("hidden")));
        Assert.False(ElementHelper.IsDisplayed(driver, By.Id("nope")));
        Assert.True(ElementHelper.IsEnabled(driver, By.Id("on")));
        Assert.False(ElementHelper.IsEnabled(driver, By.Id("off")));
        Assert.False(ElementHelper.IsEnabled(driver, By.Id("nope")));
        Assert.True(ElementHelper.IsDisplayedAndEnabled(driver, By.Id("on")));
        Assert.False(ElementHelper.IsDisplayedAndEnabled(driver, By.Id("off")));
        Assert.False(ElementHelper.IsDisplayedAndEnabled(driver, By.Id("hidden")));
        // The match is case-sensitive ("big" matches, "BIG" does not). A missing attribute and a
        // missing element both give false rather than throwing.
        Assert.True(ElementHelper.AttributeContains(driver, By.Id("on"), "class", "big"));
        Assert.False(ElementHelper.AttributeContains(driver, By.Id("on"), "class", "BIG"));
        Assert.False(ElementHelper.AttributeContains(driver, By.Id("on"), "title", "x"));
        Assert.False(ElementHelper.AttributeContains(driver, By.Id("nope"), "class", "x"));
    }

    [Fact]
    public void WaitsThenClicksOrTypes()
    {
        chrome.Open("<input id=hidden style=display:none>" + Later("<button id=go onclick=\"this.textContent = 'clicked'\">Go</button>"
            + "<input id=typed><input id=appended value=x><input id=replaced value=old><input id=cleared value=old>"));
        // The 5 wait covers the 500 ms delay, so all the later elements exist by the time the
        // zero-wait calls below run.
        Assert.True(ElementHelper.WaitThenClick(driver, By.Id("go"), 5));
        Assert.Equal("clicked", driver.FindElement(By.Id("go")).Text);
        Assert.True(ElementHelper.WaitThenSendKeys(driver, By.Id("typed"), 0, "ab"));
        // This call types after the existing 'x', giving "xyz", while the two ClearAndSendKeys
        // calls replace 'old' with "new".
        Assert.True(ElementHelper.WaitDisplayedThenSendKeys(driver, By.Id("appended"), 0, "yz"));
        Assert.True(ElementHelper.WaitDisplayedThenClearAndSendKeys(driver, By.Id("replaced"), 0, "new"));
        Assert.True(ElementHelper.WaitPresentThenClearAndSendKeys(driver, By.Id("cleared"), 0, "new"));
        Assert.Equal(new[] { "ab", "xyz", "new", "new" }, new[] { Value("typed"), Value("appended"), Value("replaced"), Value("cleared") });

        // A missing element fails every wait, and a hidden one fails the helpers that wait for it
        // to be displayed.
        Assert.False(ElementHelper.WaitThenClick(driver, By.Id("nope"), 0));
        Assert.False(ElementHelper.WaitThenSendKeys(driver, By.Id("nope"), 0, "a"));
        Assert.False(ElementHelper.WaitDisplayedThenSendKeys(driver, By.Id("hidden"), 0, "a"));
        Assert.False(ElementHelper.WaitDisplayedThenClearAndSendKeys(driver, By.Id("hidden"), 0, "a"));
        // The hidden input is present but cannot be cleared, so nothing is typed into it.
        Assert.False(ElementHelper.WaitPresentThenClearAndSendKeys(driver, By.Id("hidden"), 0, "a"));
        // The empty value confirms that nothing was typed into the hidden input.
        Assert.Equal("", Value("hidden"));
    }

    [Fact]
    public void RunsScripts()
    {
        chrome.Open(Later("<p id=text>old</p>"));
        // The found element is passed to the script as arguments[0].
        Assert.True(ElementHelper.WaitThenExecuteScript(driver, By.Id("text"), 5, "arguments[0].textContent = 'new';"));
        Assert.Equal("new", driver.FindElement(By.Id("text")).Text);
        // A script that throws comes back as false instead of an exception, and so does a locator
        // that finds nothing.
        Assert.False(ElementHelper.WaitThenExecuteScript(driver, By.Id("text"), 0, "throw new Error('x');"));
        Assert.False(ElementHelper.WaitThenExecuteScript(driver, By.Id("nope"), 0, "document.title = 'x';"));
        // TryExecuteScript runs a script with no element and reports failure the same way.
        Assert.True(ElementHelper.TryExecuteScript(driver, "document.title = 'set';"));
        Assert.Equal("set", driver.Title);
        Assert.False(ElementHelper.TryExecuteScript(driver, "throw new Error('x');"));
    }

    [Fact]
    public void ReadsAttributesAndText()
    {
        // The link's text joins its nested b, "Link text", and the p element has no text at all.
        chrome.Open("<a id=link href=#top title=t>Link <b>text</b></a><p id=empty></p>");
        IWebElement link = driver.FindElement(By.Id("link"));
        Assert.Equal("t", ElementHelper.GetElementAttribute(link, "title"));
        // A missing attribute gives null here, while GetAttributeValue gives String.Empty for a
        // missing element. GetElementText tells the two apart: String.Empty for an empty element,
        // null for a missing one.
        Assert.Null(ElementHelper.GetElementAttribute(link, "data-missing"));
        Assert.Equal("t", ElementHelper.GetAttributeValue(driver, By.Id("link"), "title"));
        Assert.Equal(String.Empty, ElementHelper.GetAttributeValue(driver, By.Id("nope"), "title"));
        Assert.Equal("Link text", ElementHelper.GetElementText(driver, By.Id("link")));
        Assert.Equal(String.Empty, ElementHelper.GetElementText(driver, By.Id("empty")));
        Assert.Null(ElementHelper.GetElementText(driver, By.Id("nope")));
        // Loading a new page leaves link stale, and in that case GetElementAttribute gives
        // String.Empty rather than null.
        chrome.Open("<p>");
        Assert.Equal(String.Empty, ElementHelper.GetElementAttribute(link, "title"));
    }

    [Fact]
    public void SavesAScreenshotOfOneElement()
    {
        // With margin 0 and a 10px spacer, box sits 20px in and 10px down, 40 by 30. far is 5000px
        // down, and tall is 3000px high.
        chrome.Open("<body style=margin:0><div style=height:10px></div><div id=box style='margin-left:20px;width:40px;height:30px;background:red'></div>"
            + "<div id=far style='position:absolute;top:5000px;width:10px;height:10px;background:blue'></div>"
            + "<div id=tall style='position:absolute;top:6000px;width:10px;height:3000px'></div>");
        // The files go in the fixture's folder, which ChromeFixture deletes when it is disposed.
        string file = Path.Combine(chrome.Folder, "box.png");
        Assert.True(ElementHelper.SaveElementScreenshot(driver, By.Id("box"), file, 0));
        using (Bitmap picture = new Bitmap(file))
        {
            Assert.Equal(ImageFormat.Png.Guid, picture.RawFormat.Guid);
            // The exact size, with red at both corner pixels (0,0) and (39,29), shows the crop
            // holds only the box and none of the white page around it.
            Assert.Equal(new Size(40, 30), picture.Size);
            Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(39, 29).ToArgb());
        }
        string farFile = Path.Combine(chrome.Folder, "far.png");
        // far lies well below the window's first view, yet it is still saved as a 10 by 10 blue
        // image.
        Assert.True(ElementHelper.SaveElementScreenshot(driver, By.Id("far"), farFile, 0));
        using (Bitmap picture = new Bitmap(farFile))
        {
            Assert.Equal(new Size(10, 10), picture.Size);
            Assert.Equal(Color.Blue.ToArgb(), picture.GetPixel(9, 9).ToArgb());
        }
        // Saving box again after far checks that the crop is still placed right, with red at
        // (0,0), once the page has been scrolled.
        Assert.True(ElementHelper.SaveElementScreenshot(driver, By.Id("box"), file, 0));
        using (Bitmap picture = new Bitmap(file))
        {
            Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(0, 0).ToArgb());
        }
        // Taller than the window, so the crop reaches outside the screenshot.
        string tallFile = Path.Combine(chrome.Folder, "tall.png");
        Assert.False(ElementHelper.SaveElementScreenshot(driver, By.Id("tall"), tallFile, 0));
        // A failed save must leave no file at the path.
        Assert.False(File.Exists(tallFile));
    }

    [Fact]
    public void FindsWithoutThrowing()
    {
        // There are three spans, and only the middle one is inside parent.
        chrome.Open("<span>out</span><div id=parent><span>in</span></div><span>out</span>");
        IWebElement parent = ElementHelper.FindElementOrNull(driver, By.Id("parent"));
        Assert.Equal("in", parent.Text);
        Assert.Null(ElementHelper.FindElementOrNull(driver, By.Id("nope")));
        // A search that finds nothing gives an empty list, while the invalid selector "[[" gives
        // null.
        Assert.Equal(3, ElementHelper.FindElementsOrNull(driver, By.TagName("span")).Count);
        Assert.Empty(ElementHelper.FindElementsOrNull(driver, By.Id("nope")));
        Assert.Null(ElementHelper.FindElementsOrNull(driver, By.CssSelector("[[")));
        // The search is scoped to parent, so it finds the inner span "in" and neither outer span.
        Assert.Equal("in", ElementHelper.FindChildElementOrNull(parent, By.TagName("span")).Text);
        Assert.Null(ElementHelper.FindChildElementOrNull(parent, By.TagName("b")));
    }

    [Fact]
    public void ActsWithoutThrowing()
    {
        // Each click adds one '!', so the click through the element and the click through the
        // locator together make "Go!!".
        chrome.Open("<button id=go onclick=\"this.textContent += '!'\">Go</button><input id=field value=old>");
        IWebElement go = driver.FindElement(By.Id("go"));
        IWebElement field = driver.FindElement(By.Id("field"));
        Assert.True(ElementHelper.TryClick(go));
        Assert.True(ElementHelper.TryClickBy(driver, By.Id("go")));
        Assert.Equal("Go!!", go.Text);
        // Clearing removes 'old', and the two sends then append "a" and "b", giving "ab".
        Assert.True(ElementHelper.TryClear(field));
        Assert.True(ElementHelper.TrySendKeys(field, "a"));
        Assert.True(ElementHelper.TrySendKeysBy(driver, By.Id("field"), "b"));
        Assert.Equal("ab", Value("field"));
        Assert.True(ElementHelper.TryClearBy(driver, By.Id("field")));
        Assert.Equal("", Value("field"));

        Assert.False(ElementHelper.TryClickBy(driver, By.Id("nope")));
        Assert.False(ElementHelper.TrySendKeysBy(driver, By.Id("nope"), "a"));
        Assert.False(ElementHelper.TryClearBy(driver, By.Id("nope")));
        // The new page leaves go and field stale, so each Try call on them gives false.
        chrome.Open("<p>");
        Assert.False(ElementHelper.TryClick(go));
        Assert.False(ElementHelper.TrySendKeys(field, "a"));
        Assert.False(ElementHelper.TryClear(field));
    }
}
