/*
 * Checks that LanguageResolver returns texts for the culture set on its static Culture, using a
 * parent culture's class, and falling back to English for cultures without texts and for keys
 * missing in a culture.
 */
using System.Globalization;
using TalsaTix.Fleet.Language;
using Xunit;

namespace Tests.Lang;

public class LanguageResolverTests
{
    [Theory]
    [InlineData("nl-NL", "Email (Username / Email)")] // parent culture class nl
    [InlineData("tr", "Kullanıcı adınız")]
    [InlineData("de-DE", "Email/Username")] // de class holds no texts: English pass
    [InlineData("ja-JP", "Email/Username")] // no class at all: English pass
    [InlineData("en-GB", "Email/Username")]
    public void ResolvesCultureTextElseEnglish(string culture, string expected)
    {
        // Culture is static, so every test sets it before reading a text.
        LanguageResolver.Culture = new CultureInfo(culture);
        Assert.Equal(expected, LanguageResolver.LoginUserName);
    }

    [Fact]
    public void KeyMissingInCultureFallsBackToEnglish()
    {
        LanguageResolver.Culture = new CultureInfo("pt-BR");
        Assert.Equal("TalsaTix Fleet", LanguageResolver.AppName);
        // The same key resolves to nl text once Culture changes.
        LanguageResolver.Culture = new CultureInfo("nl");
        Assert.Equal("App name talsatix mobile", LanguageResolver.AppName);
    }
}
