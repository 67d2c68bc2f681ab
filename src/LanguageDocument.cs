/*
 * Holds the fixed UI strings for the VR viewer and code entry prompts. They are keyed first by
 * language code and then by text key. JA and EN both define the same seven keys. Using the indexer
 * with a code or key that is not present throws KeyNotFoundException.
 */
using System.Collections.Generic;

public class LanguageDocument
{
    /// <summary>
    /// A key added to one language needs the same key in the other, or indexer lookups fail for
    /// that language.
    /// </summary>
    public static readonly Dictionary<string, Dictionary<string, string>> InsertCardBoardLanguageDictionary = new Dictionary<string, Dictionary<string, string>>()
        {
            // 日本語
            {
                "JA",
                new Dictionary<string, string>()
                {
                    {"CardboardText","Google Cardboard などの VR ケースをお持ちですか？"},
                    {"InsertText","VR ケースにスマートフォンをセットしてください。"},
                    {"Button_NoText","いいえ"},
                    {"Button_YesText","はい"},
                    {"Placeholder","コードを入力"},
                    {"InfoText","コードを入力し、OK ボタンを選んでください。"},
                    {"CancelButtonText","キャンセル"}
                }
            },
            // 英文
            {
                "EN",
                new Dictionary<string, string>()
                {
                    {"CardboardText","Do you have a VR viewer?"},
                    {"InsertText","Insert your smartphone into the VR viewer."},
                    {"Button_NoText","No"},
                    {"Button_YesText","Yes"},
                    {"Placeholder","Enter Code"},
                    {"InfoText","Please enter code and select OK Button."},
                    {"CancelButtonText","Cancel"}
                }
            },
        };
}
