using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// Static helpers that never let a Selenium exception escape: failure is reported as false, null or
/// an empty string, so callers must check every result. Every time argument is in seconds.
/// </summary>
internal sealed class ElementHelper
{
    /// <summary>
    /// 元素存在则执行
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    public static bool WaitForPresence(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            // WebDriverWait re-runs this check, by default every 500 ms, until it returns true.
            // When the time runs out it throws a timeout exception, which the outer catch turns
            // into false. Even a time of 0 runs the check once.
            wait.Until(d =>
            {
                try
                {
                    d.FindElement(currentBy);
                    return true;
                }
                catch
                {
                    return false;
                }
            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 元素默认显示则执行
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    public static bool WaitForDisplayed(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                try
                {
                    return d.FindElement(currentBy).Displayed;
                }
                catch
                {
                    return false;
                }
            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 元素可用则执行
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    public static bool WaitForEnabled(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                try
                {
                    return d.FindElement(currentBy).Enabled;
                }
                catch
                {
                    return false;
                }
            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }


    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    public static bool WaitForDisplayedAndEnabled(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                try
                {
                    IWebElement element = d.FindElement(currentBy);
                    // The wait only succeeds once the element is both displayed and enabled.
                    return element.Displayed && element.Enabled;
                }
                catch
                {
                    return false;
                }
            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    public static bool WaitForNonEmptyValue(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                try
                {
                    IWebElement element = d.FindElement(currentBy);
                    // The wait succeeds once the element's value is neither null nor empty. The
                    // script returns a JavaScript boolean, which arrives as a bool for the cast.
                    return (bool)driver.ExecuteScript("return arguments[0].value !== null && arguments[0].value !== '';", element);
                }
                catch
                {
                    return false;
                }
            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 查找元素存在则执行
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    /// <param name="sec">查找所用时间</param>
    public static bool WaitForPresenceWithin(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time, int sec)
    {
        try
        {
            // Only sec sets the wait length here.
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(sec));
            wait.Until(d =>
            {
                try
                {
                    d.FindElement(currentBy);
                    return true;
                }
                catch
                {
                    return false;
                }

            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static OpenQA.Selenium.By WaitForAnyPresent(ChromeDriver driver, System.Collections.Generic.List<OpenQA.Selenium.By> locators, int time)
    {
        OpenQA.Selenium.By by = null;
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                foreach (OpenQA.Selenium.By locator in locators)
                {
                    // Each locator has its own try, so a missing element is skipped and the next
                    // one in the list is still checked in the same pass.
                    try
                    {
                        // A match needs the element to be displayed, not just present. The first
                        // displayed locator in list order wins.
                        if (d.FindElement(locator).Displayed)
                        {
                            by = locator;
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                return false;
            });
        }
        catch (Exception)
        {
        }
        // Null means no locator matched before the timeout.
        return by;
    }


    public static OpenQA.Selenium.By WaitForAnyDisplayed(ChromeDriver driver, System.Collections.Generic.List<OpenQA.Selenium.By> locators, int time)
    {
        OpenQA.Selenium.By by = null;
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                foreach (OpenQA.Selenium.By locator in locators)
                {
                    // Each locator has its own try, so a missing element is skipped and the next
                    // one in the list is still checked in the same pass.
                    try
                    {
                        if (driver.FindElement(locator).Displayed)
                        {
                            by = locator;
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                return false;
            });
        }
        catch (Exception)
        {
        }
        // Null means no locator became displayed in time. Otherwise this is the first displayed
        // locator in list order.
        return by;
    }



    /// <summary>
    /// 等待元素消失
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">等待时间</param>
    public static bool WaitForInvisible(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        try
        {
            WebDriverWait wait = new WebDriverWait(driver, TimeSpan.FromSeconds(time));
            wait.Until(d =>
            {
                try
                {
                    IWebElement element = driver.FindElement(currentBy);
                    // Only the inline style is read for display, so a stylesheet rule that hides
                    // the element is caught only through offsetParent. offsetParent is null when
                    // the element or an ancestor has display none. If the element is removed from
                    // the page, FindElement (or the script, for a stale element) throws, and the
                    // catch counts the element as gone.
                    return (bool)driver.ExecuteScript("return arguments[0].style.display === 'none' || arguments[0].offsetParent === null;", element);
                }
                catch
                {
                    return true;
                }
            });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// 查找元素是否存在
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    public static bool IsPresent(ChromeDriver driver, OpenQA.Selenium.By currentBy)
    {
        try
        {
            // FindElements returns an empty collection rather than throwing when nothing matches,
            // so a count of 0 is the normal not-found result.
            if (driver.FindElements(currentBy).Count > 0) return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 查找元素是否显示
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    public static bool IsDisplayed(ChromeDriver driver, OpenQA.Selenium.By currentBy)
    {
        try
        {
            if (driver.FindElement(currentBy).Displayed) return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 查找元素是否可用
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    public static bool IsEnabled(ChromeDriver driver, OpenQA.Selenium.By currentBy)
    {
        try
        {
            if (driver.FindElement(currentBy).Enabled) return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 查找元素可显示可用
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    public static bool IsDisplayedAndEnabled(ChromeDriver driver, OpenQA.Selenium.By currentBy)
    {
        try
        {
            IWebElement element = driver.FindElement(currentBy);
            if (element.Displayed && element.Enabled) return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 查找元素属性包含
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="key">属性名称</param>
    /// <param name="value">属性内容</param>
    public static bool AttributeContains(ChromeDriver driver, OpenQA.Selenium.By currentBy, string key, string value)
    {
        try
        {
            // GetAttribute gives null for a missing attribute. Calling Contains on null throws,
            // and the catch turns that into false. The match is ordinal and case-sensitive.
            return driver.FindElement(currentBy).GetAttribute(key).Contains(value);
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 元素存在后点击
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">查找时间</param>
    public static bool WaitThenClick(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time)
    {
        // The element is looked up again for the click. If the page re-renders between the wait
        // and the click, the click fails and false is returned.
        return WaitForDisplayedAndEnabled(driver, currentBy, time) && TryClickBy(driver, currentBy);
    }

    /// <summary>
    /// 元素存在后输入内容
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">查找时间</param>
    /// <param name="value">属性内容</param>
    public static bool WaitThenSendKeys(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time, string value)
    {
        return WaitForPresence(driver, currentBy, time) && TrySendKeysBy(driver, currentBy, value);
    }

    /// <summary>
    /// 元素显示后输入内容
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">查找时间</param>
    /// <param name="value">属性内容</param>
    public static bool WaitDisplayedThenSendKeys(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time, string value)
    {
        return WaitForDisplayed(driver, currentBy, time) && TrySendKeysBy(driver, currentBy, value);
    }

    /// <summary>
    /// 元素显示后清空并输入内容
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">查找时间</param>
    /// <param name="value">属性内容</param>
    public static bool WaitDisplayedThenClearAndSendKeys(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time, string value)
    {
        // Clearing comes before typing so the new text replaces the old value instead of being
        // appended. The && chain stops at the first failed step, so nothing is typed if the clear
        // fails.
        return WaitForDisplayed(driver, currentBy, time) && TryClearBy(driver, currentBy) && TrySendKeysBy(driver, currentBy, value);
    }

    /// <summary>
    /// 元素存在后清空并输入内容
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">查找时间</param>
    /// <param name="value">属性内容</param>
    public static bool WaitPresentThenClearAndSendKeys(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time, string value)
    {
        return WaitForPresence(driver, currentBy, time) && TryClearBy(driver, currentBy) && TrySendKeysBy(driver, currentBy, value);
    }

    /// <summary>
    /// 执行节点方法
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="currentBy">元素查找方式</param>
    /// <param name="time">查找时间</param>
    /// <param name="script">执行方法</param>
    public static bool WaitThenExecuteScript(ChromeDriver driver, OpenQA.Selenium.By currentBy, int time, String script)
    {
        if (WaitForPresence(driver, currentBy, time))
        {
            try
            {
                IWebElement element = driver.FindElement(currentBy);
                // The found element is passed as arguments[0], so the script reaches it that way.
                driver.ExecuteScript(script, element);
                return true;
            }
            catch (Exception)
            {
            }
        }
        return false;
    }

    /// <summary>
    /// 执行方法
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="script">执行方法</param>
    public static bool TryExecuteScript(ChromeDriver driver, String script)
    {
        try
        {
            driver.ExecuteScript(script);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 取元素属性
    /// </summary>
    /// <param name="element">元素</param>
    /// <param name="name">属性名称</param>
    public static String GetElementAttribute(IWebElement element, string name)
    {
        try
        {
            // A missing attribute comes back as null, not String.Empty. Callers can therefore
            // receive either value.
            return element.GetAttribute(name);
        }
        catch (Exception)
        {
        }
        return String.Empty;
    }

    /// <summary>
    /// 取元素属性
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素查找方式</param>
    /// <param name="name">属性名称</param>
    public static String GetAttributeValue(ChromeDriver driver, OpenQA.Selenium.By by, string name)
    {
        try
        {
            return driver.FindElement(by).GetAttribute(name);
        }
        catch (Exception)
        {
        }
        return String.Empty;
    }

    /// <summary>
    /// 取文本
    /// </summary>
    /// <param name="driver">驱动</param>
    /// <param name="by">查找方式</param>
    public static string GetElementText(ChromeDriver driver, OpenQA.Selenium.By by)
    {
        try
        {
            return driver.FindElement(by).Text;
        }
        catch (Exception)
        {
        }
        // default for string is null. A failed lookup gives null, while an element with no text
        // gives an empty string.
        return default;
    }

    /// <summary>
    /// 元素截图
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素</param>
    /// <param name="file">保存位置</param>
    /// <param name="index">下标</param>
    public static bool SaveElementScreenshot(IWebDriver driver, OpenQA.Selenium.By by, string file, int index)
    {
        try
        {
            IWebElement element = driver.FindElement(by);
            // The screenshot covers only what the browser currently renders in its window, so the
            // element is scrolled into the window first and its place in the window is read.
            ((IJavaScriptExecutor)driver).ExecuteScript("arguments[0].scrollIntoView(true);", element);
            System.Drawing.Point location = ((ILocatable)element).LocationOnScreenOnceScrolledIntoView;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(((ITakesScreenshot)driver).GetScreenshot().AsByteArray))
            using (Bitmap screenshot = new Bitmap(stream))
            {
                // The element's place in the window and its size are used as pixel coordinates in
                // the screenshot.
                System.Drawing.Rectangle cropArea = new System.Drawing.Rectangle(location.X, location.Y, element.Size.Width, element.Size.Height);
                // Clone throws if the rectangle reaches outside the screenshot bitmap. The catch turns
                // that into false, and no file is written.
                using (Bitmap cropped = screenshot.Clone(cropArea, screenshot.PixelFormat))
                {
                    cropped.Save(file);
                }
            }
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 查找元素
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素查找方式</param>
    public static IWebElement FindElementOrNull(ChromeDriver driver, OpenQA.Selenium.By by)
    {
        try
        {
            return driver.FindElement(by);
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// 查找全部元素
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素查找方式</param>
    public static ReadOnlyCollection<IWebElement> FindElementsOrNull(ChromeDriver driver, OpenQA.Selenium.By by)
    {
        try
        {
            // FindElements returns an empty collection when nothing matches. Null comes back only
            // when the call itself fails.
            return driver.FindElements(by);
        }
        catch (Exception)
        {
        }
        return null;
    }


    /// <summary>
    /// 查找子级元素
    /// </summary>
    /// <param name="element">父级元素</param>
    /// <param name="by">元素查找方式</param>
    public static IWebElement FindChildElementOrNull(IWebElement element, OpenQA.Selenium.By by)
    {
        try
        {
            // Only the descendants of the given element are searched, not the whole page.
            return element.FindElement(by);
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// 点击元素
    /// </summary>
    /// <param name="element">元素</param>
    public static bool TryClick(IWebElement element)
    {
        try
        {
            element.Click();
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 元素点击
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素查找方式</param>
    public static bool TryClickBy(ChromeDriver driver, OpenQA.Selenium.By by)
    {
        try
        {
            driver.FindElement(by).Click();
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 元素输入
    /// </summary>
    /// <param name="element">元素</param>
    /// <param name="value">文本</param>
    public static bool TrySendKeys(IWebElement element, string value)
    {
        try
        {
            element.SendKeys(value);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 元素输入
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素查找方式</param>
    /// <param name="value">文本</param>
    public static bool TrySendKeysBy(ChromeDriver driver, OpenQA.Selenium.By by, string value)
    {
        try
        {
            // The element is found fresh on each call, so a stale reference cannot be the cause of
            // a failure here.
            driver.FindElement(by).SendKeys(value);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 清空文字
    /// </summary>
    /// <param name="element">元素</param>
    public static bool TryClear(IWebElement element)
    {
        try
        {
            element.Clear();
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// 清空文字
    /// </summary>
    /// <param name="driver">浏览器驱动</param>
    /// <param name="by">元素查找方式</param>
    public static bool TryClearBy(ChromeDriver driver, OpenQA.Selenium.By by)
    {
        try
        {
            // Clear empties the field's value. For input and textarea elements it can also fire
            // change events on the page.
            driver.FindElement(by).Clear();
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }
}
