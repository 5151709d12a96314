/*
 * Checks that LocalizedResources hands out one shared ResourceManager whose invariant resource set
 * loads and that gives null for unknown keys. It also checks that GetCulture returns the very
 * culture passed to SetCulture.
 */
using System.Globalization;
using Xunit;

public class LocalizedResourcesTests
{
    [Fact]
    public void HandsOutAManagerThatFindsItsResourceAndKeepsTheCultureSet()
    {
        System.Resources.ResourceManager manager = LocalizedResources.GetResourceManager();
        Assert.NotNull(manager.GetResourceSet(CultureInfo.InvariantCulture, true, false));
        Assert.Null(manager.GetString("unknown"));
        Assert.Same(manager, LocalizedResources.GetResourceManager());

        CultureInfo culture = CultureInfo.GetCultureInfo("zh-CN");
        LocalizedResources.SetCulture(culture);
        Assert.Same(culture, LocalizedResources.GetCulture());
    }
}
