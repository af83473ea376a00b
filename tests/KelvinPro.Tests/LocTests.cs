/*
 * Covers localisation. The first test switches the running window to German and checks that tab
 * titles and labels are rebuilt without losing the selected tab, and that the saved choice is read
 * back by the private Load. The second scans every .cs file of the app for literal Loc.T and Loc.F
 * calls, looks each key up in the private Texts table through reflection, and checks that its
 * translations exist. It also checks that their {n} placeholders match the call's argument count,
 * which the ArgCount scanner works out from the source text.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace KelvinPro.Tests;

public class LocTests
{
    [Fact]
    public void SwitchToGermanRetitlesUiAndSurvivesRestart()
    {
        using var f = TestKit.OpenForm();
        var en = Loc.T("bn.intro");
        try
        {
            // The tab is chosen before the switch so the assertion after it shows that the rebuild
            // keeps the selection.
            TestKit.Get<TabControl>(f, "_tabs").SelectedIndex = 6;
            f.TestSwitchLang(Lang.De);
            var tabs = TestKit.Get<TabControl>(f, "_tabs");
            Assert.Equal(6, tabs.SelectedIndex);
            var titles = tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToList();
            Assert.Contains("Datenträger", titles);
            Assert.Contains("Lüfter", titles);
            var intro = TestKit.Get<Label>(f, "_bnVerdict").Text;
            Assert.Equal(Loc.T("bn.intro"), intro);
            // The label is compared with Loc.T read after the switch and with the English text
            // captured before it, so a label left untouched by the rebuild fails here.
            Assert.NotEqual(en, intro);

            Loc.Save();
            Loc.Current = Lang.En;
            // Current is first forced back to English, so only the saved setting read by the
            // private Load can restore German.
            typeof(Loc).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
            Assert.Equal(Lang.De, Loc.Current);
        }
        finally { Loc.Current = Lang.En; }
    }

    // Every literal key passed to Loc.T/Loc.F in the app's source has all three languages, and its {n}
    // placeholders are exactly 0..args-1 of each call.
    [Fact]
    public void EveryKeyInSourceHasAllLanguagesAndMatchingPlaceholders()
    {
        var dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "KelvinPro"))) dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'))!;
        // Each entry holds three texts, and index 0 may be null only when the key itself is not a
        // dotted lowercase id, because the key is then used as its own text (see the x ?? key
        // below).
        var texts = (Dictionary<string, string?[]>)typeof(Loc).GetField("Texts", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        int calls = 0;
        foreach (var file in Directory.GetFiles(Path.Combine(dir, "KelvinPro"), "*.cs"))
        {
            var src = File.ReadAllText(file);
            // Only calls whose first argument is a plain string literal without escaped quotes are
            // matched; keys built at run time are not seen.
            foreach (Match m in Regex.Matches(src, @"Loc\.([TF])\(""([^""]*)"""))
            {
                var key = m.Groups[2].Value;
                Assert.True(texts.TryGetValue(key, out var t), "missing: " + key);
                Assert.True(t![1] != null && t[2] != null && (t[0] != null || !Regex.IsMatch(key, @"^[a-z]+\.[a-z.]+$")), "incomplete: " + key);
                // Scanning starts just after the key's closing quote, so each top-level comma
                // counts one format argument: Loc.F("k", a, b) gives 2 and Loc.T("k") gives 0.
                int argc = ArgCount(src, m.Index + m.Length);
                foreach (var s in t.Select(x => x ?? key))
                {
                    // Distinct indices are compared, so "{0} … {0:F1}" counts as the single index
                    // 0, while a gap such as {0} and {2} fails against 0..argc−1.
                    var idx = Regex.Matches(s, @"\{(\d+)").Cast<Match>().Select(x => int.Parse(x.Groups[1].Value)).Distinct().OrderBy(x => x);
                    Assert.True(idx.SequenceEqual(Enumerable.Range(0, argc)), $"placeholders of {key} in: {s}");
                    // Formatting with argc nulls throws FormatException for a malformed
                    // placeholder that the index check cannot catch.
                    if (m.Groups[1].Value == "F") _ = string.Format(s, new object[argc]);
                }
                calls++;
            }
        }
        // A floor on matched calls makes the test fail if the source folder or the regex stops
        // finding the calls at all.
        Assert.True(calls > 100);
    }

    // Top-level commas up to the call's closing parenthesis, skipping string and char literals.
    private static int ArgCount(string s, int i)
    {
        // String and char literals are skipped with their backslash escapes, and brackets raise
        // depth, so commas inside them are not counted. For example, in , Foo(a, b), "x,y") the
        // scan counts 2 and then returns at the final ')', which it meets at depth 0.
        for (int n = 0, depth = 0; ; i++)
        {
            char c = s[i];
            if (c == '"' || c == '\'') { while (s[++i] != c) if (s[i] == '\\') i++; }
            else if ("([{".IndexOf(c) >= 0) depth++;
            else if (")]}".IndexOf(c) >= 0 && depth-- == 0) return n;
            else if (c == ',' && depth == 0) n++;
        }
    }
}
