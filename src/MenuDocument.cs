using System.Collections.Generic;

// Simple Document to make possible adding button and language without modifying the launchpad code.
// The document is a dictionary with each entry being a dictionary of Text Keys and their Values
public class MenuDocument
{
    static MenuDocument instance;
    /// <summary>
    /// Outer keys are language codes such as "JA" or "EN", inner keys are button keys. Readonly
    /// only fixes the field, so entries stay editable.
    /// </summary>
    public readonly Dictionary<string, Dictionary<string, string>> ButtonLanguageDictionary;
    public MenuDocument()
    {
        // Each language should hold the same button keys, since an indexer lookup of a missing key
        // throws KeyNotFoundException.
        ButtonLanguageDictionary = new Dictionary<string, Dictionary<string, string>>
        {
            { "JA", new Dictionary<string, string>() {
                { "Home",  $"メニューに戻る"},
                { "Back",  $"ひとつ前へ"},
                { "Bwd", $"15秒戻る" },
                { "Fwd", $"15秒進む"  },
                { "Play", $"再生" },
                { "Pause", $"一時停止" },
                { "Resume", $"再開"     }
         } },
            { "EN", new Dictionary<string, string>() {
                { "Home",  $"Main Menu"},
                { "Back", $"Back" },
                { "Bwd", $"Rewind 15s" },
                { "Fwd", $"Fast Forward 15s" },
                { "Play", $"Play" },
                { "Pause", $"Pause" },
                { "Resume", $"Resume" }
            } },
        };
    }

    public static MenuDocument Instance
    {
        get
        {
            // Built on first access only.
            if (instance == null) {instance = new MenuDocument(); }
            return instance;
        }
    }
}
