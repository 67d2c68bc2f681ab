/*
 * Picks the app UUID and application identifier that API requests are addressed with. SetAppUUID
 * picks a language table from the device language. It looks up the package name returned by
 * AppDocument.AppNameByTower() in that table. When the name is not listed, it falls back to a
 * per-language default UUID with the identifier "dorverio". Then a UUID kept in PlayerPrefs under
 * "app_uuid" either replaces the result, when a full-length preview code is given, or is
 * overwritten with it. The two public fields hold the result until the next call.
 */
using System.Collections.Generic;

/// <summary>
/// API宛先パラメータ。
/// </summary>
public class APIParameter
{ 
    /// <summary> App UUID </summary>
    public string app_uuid;

    /// <summary> applicationIdentifier : GuruVRアプリにて撮影→配信した時のBundleID </summary>
    public string applicationIdentifier;

    //言語ごとにアプリとuuidを定義。
    public readonly Dictionary<string, Dictionary<string, string>> AppUUIDDictionary = new Dictionary<string, Dictionary<string, string>>()
        {
            {
                "JA",
                new Dictionary<string,string>
                {
                    //日本語のアプリ
                    {"hbc","XSwTNEwJgQ-rhrpSL-5HkA"},
                    {"aquamarinefukushimavr","marinevr"},
                    {"kushirovr","kushirovr"},
                    {"kushirovrgear","kushirovr"},
                    {"guruvrtest","guruvrtest"},
                    {"guruvradtest","guruvradtest"},
                    {"guruvrlivedemo","guruvrlivedemo"},
                    {"guruvribdemo","ZIIE6e6zyv-j0ZV9xxMygQ"},
                    {"vrkyushu","ZSWfa89h-XIx1dn35-h-Mg"},
                    {"vrtokai","lJIoc5Lmsh8nHnb0lNSeRg"},
                    {"vrnagasaki360","avQX8QomPEMd2yc4_9eH2g"},
                    {"vrniigata","tOvWVAIM1dlm-uva2Zxl3Q"},
                    {"draritro","oODlY4EGAC48M0hjNEZSDg"},
                    {"guruvrtogodemo","3-MurRt46LiLR4GDxhOx4Q"},
                    {"guruvrstaging","bDjVcgEP72fLBKGeyu9vQQ"},
                    {"vrsaga","uJfWiXr_GN-VDWmCNN8ujw"},
                    {"vrsagagearvr","uJfWiXr_GN-VDWmCNN8ujw"},
                    {"sunflowervr","9I51N0CJpf8A2j1tlfdfaA"},
                    {"sunflowervrgearvr","9I51N0CJpf8A2j1tlfdfaA"},
                    {"onsen","O9lQ9Yt5zvV9bagEy_VTUQ"},
                    {"onsengearvr","O9lQ9Yt5zvV9bagEy_VTUQ"},
                    {"shinnichiro","LDfcmiSYeytHSMIzkQkjZw"},
                    {"kikiten2018","VOMJneBo1EGGL4ST2eBTfw"},
                    {"kikiten2018gear", "VOMJneBo1EGGL4ST2eBTfw"},
                    {"mediaprodemo","J_AQ60HDE-VaP6uaiY2O8g"},
                    {"mediaprodemogear","J_AQ60HDE-VaP6uaiY2O8g"},
                    {"jjdemo", "oaub5KDHWdvW3ioIIKNu8g"},
                    {"vrbeppukeiringear","VRLh9SJ0aibJozmpX13M1A"},
                    {"jgdemo1","J_AQ60HDE-VaP6uaiY2O8g"},
                    {"adtech","vcb3tT_rXpiiTHs2x4HHsQ"},
                    {"adventureworldvr","SUKO5XENE1_SR5zN4flv5Q"}
                }
            },
            {
                "EN",
                new Dictionary<string,string>
                {
                    //英語のアプリ
                    {"hbc","DJGhnzuzy9WsCxgZA3h_FQ"},
                    {"aquamarinefukushimavr","marinevr"},
                    {"kushirovr","kushirovr"},
                    {"kushirovrgear","kushirovr"},
                    {"guruvrtest","guruvrtest"},
                    {"guruvradtest","guruvradtest"},
                    {"guruvrlivedemo","guruvrlivedemo"},
                    {"guruvribdemo","ZIIE6e6zyv-j0ZV9xxMygQ"},
                    {"vrkyushu","ZSWfa89h-XIx1dn35-h-Mg"},
                    {"vrtokai","lJIoc5Lmsh8nHnb0lNSeRg"},
                    {"vrnagasaki360","avQX8QomPEMd2yc4_9eH2g"},
                    {"vrniigata","tOvWVAIM1dlm-uva2Zxl3Q"},
                    {"draritro","oODlY4EGAC48M0hjNEZSDg"},
                    {"guruvrtogodemo","3-MurRt46LiLR4GDxhOx4Q"},
                    {"guruvrstaging","bDjVcgEP72fLBKGeyu9vQQ"},
                    {"vrsaga","uJfWiXr_GN-VDWmCNN8ujw"},
                    {"vrsagagearvr","uJfWiXr_GN-VDWmCNN8ujw"},
                    {"sunflowervr","9I51N0CJpf8A2j1tlfdfaA"},
                    {"onsen","j_FkUBjdxHpT36jvRelyBg"},
                    {"onsengearvr","j_FkUBjdxHpT36jvRelyBg"},
                    {"shinnichiro","LDfcmiSYeytHSMIzkQkjZw"},
                    {"kikiten2018","VOMJneBo1EGGL4ST2eBTfw"},
                    {"kikiten2018gear", "VOMJneBo1EGGL4ST2eBTfw"},
                    {"mediaprodemo","J_AQ60HDE-VaP6uaiY2O8g"},
                    {"mediaprodemogear","J_AQ60HDE-VaP6uaiY2O8g"},
                    {"jjdemo", "oaub5KDHWdvW3ioIIKNu8g"},
                    {"vrbeppukeiringear","VRLh9SJ0aibJozmpX13M1A"},
                    {"innovationfesta", "l7C61AaDhwisaxSiVdkJgw" },
                    {"jgdemo1","J_AQ60HDE-VaP6uaiY2O8g"},
                    {"adtech","vcb3tT_rXpiiTHs2x4HHsQ"},
                    {"adventureworldvr","SUKO5XENE1_SR5zN4flv5Q"}
                }
            }
        };

    /// <summary>
    /// Sets the App UUID by code.
    /// </summary>
    /// <param name="code">Code.</param>
    public void SetAppUUID(string code)
    {
        // Only Japanese selects the JA table, and every other system language, for example French,
        // uses EN. The tables are not identical: hbc, onsen and onsengearvr map to different
        // values, sunflowervrgearvr exists only in JA and innovationfesta only in EN. The same
        // package can therefore resolve differently, or fall back, depending on the device
        // language.
        string systemLang = UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Japanese ? "JA" : "EN";
        // The package name is the lookup key and must match a table key exactly, since the
        // dictionaries use the default case-sensitive string comparison.
        var packageName = AppDocument.AppNameByTower();
        //言語とapplicationIdentifierから viar.Appの値を取得
        if (AppUUIDDictionary[systemLang].ContainsKey(packageName))
        {
            // For a known package the UUID comes from the table and the package name itself
            // becomes the identifier; for example, kushirovrgear in either language yields UUID
            // kushirovr with identifier kushirovrgear.
            app_uuid = AppUUIDDictionary[systemLang][packageName];
            applicationIdentifier = packageName;
        }
        else
        {
            // For an unlisted package the default UUID depends only on the language chosen above,
            // and the identifier is the same for both languages.
            if (systemLang == "JA")
            {
                app_uuid = "fL0uryPbRNOdGNLTjaxxqg";
            }
            else
            {
                app_uuid = "EvgM_nSpB17sCR7lN72t6g";
            }
            applicationIdentifier = "dorverio";
        }
        
        //ローカルストレージにapp_uuidが保存されていたら、それを使う。 ※プレビューコードに対応するため
        if (UnityEngine.PlayerPrefs.HasKey("app_uuid"))
        {
            // Nothing is read or written when the key is absent, so this method never creates the
            // key; it only uses or updates an existing one.
            string localStorageUuid = UnityEngine.PlayerPrefs.GetString("app_uuid");

            // The stored UUID wins only when code has exactly CODE_LIMIT characters. code must be
            // non-null here, because its Length is read.
            if (code.Length == Constants.PreviewCodeConstants.CODE_LIMIT)
            {
                //プレビューコードがあるばあい
                app_uuid = localStorageUuid; 
            }
            else
            {
                // Any other length, including an empty code, writes the freshly resolved UUID over
                // the stored one. A later call with a preview code then reads this release UUID
                // rather than an earlier preview value.
                UnityEngine.Debug.Log("コードがクリアされているのでリリース時のapp_uuidを保存します");
                //プレビューコードがクリアされていた場合は、ローカルストレージをクリア。
                UnityEngine.PlayerPrefs.SetString("app_uuid", app_uuid);
                // Save writes PlayerPrefs to storage now instead of waiting for the application to
                // quit.
                UnityEngine.PlayerPrefs.Save();
            }

        }
    }
}
