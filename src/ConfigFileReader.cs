/*
 * Reads single values from INI-style text assets under Resources, given a file path, a section and
 * a key. A file loaded once is kept in a static Hashtable keyed by path and reused on later calls.
 * The four Read*Config helpers only fix the path. Lookup is plain text search, not a full INI
 * parse. A missing file, section or key gives null.
 */
using UnityEngine;
using System.Collections;

public class ConfigFileReader : MonoBehaviour
{
    private static Hashtable cacheFiles = new Hashtable();
    private const string GLOBAL_CONFIG_FILE_PATH = "Config/GlobalConfig";
    private const string BATTLE_CONFIG_FILE_PATH = "Config/BattleConfig";
    private const string CAT_CONFIG_FILE_PATH = "Config/CatConfig";
    private const string IAPSTORE_CONFIG_FILE_PATH = "Config/IAPStoreConfig";

    public static string ReadFileWithIniFormat(string filePath, string section, string name)
    {
        TextAsset txtConfig;
        if (cacheFiles.Contains(filePath))
        {
            txtConfig = cacheFiles[filePath] as TextAsset;
        }
        else
        {
            // A failed load is not cached, so each later call for the same path tries
            // Resources.Load again.
            txtConfig = Resources.Load<TextAsset>(filePath);
            if (txtConfig == null)
            {
                return null;
            }
            cacheFiles.Add(filePath, txtConfig);
        }

        return ReadConfigFromTextAsset(txtConfig, section, name);
    }

    public static string ReadBattleConfig(string section, string name)
    {
        return ReadFileWithIniFormat(BATTLE_CONFIG_FILE_PATH, section, name);
    }

    public static string ReadCatConfig(string section, string name)
    {
        return ReadFileWithIniFormat(CAT_CONFIG_FILE_PATH, section, name);
    }

    public static string ReadGlobalConfig(string section, string name)
    {
        return ReadFileWithIniFormat(GLOBAL_CONFIG_FILE_PATH, section, name);
    }

    public static string ReadIAPStoreConfig(string section, string name)
    {
        return ReadFileWithIniFormat(IAPSTORE_CONFIG_FILE_PATH, section, name);
    }

    /// <summary>
    /// For the text "[GoldCoin]\ngold_coin_count_0=60\n", section "GoldCoin" and name
    /// "gold_coin_count_0", this finds the header and then "gold_coin_count_0=", and returns "60":
    /// the text between the '=' and the next newline.
    /// </summary>
    private static string ReadConfigFromTextAsset(TextAsset txtConfig, string section, string name)
    {
        string config = txtConfig.text;

        string strSection = "[" + section + "]";
        string strName = name + "=";
        int indexOfSection = config.IndexOf(strSection);
        // The key search starts right after the header and is not stopped at the next section. The
        // first later "name=" wins, even if it sits in a following section. This runs before the
        // -1 check, so a missing header still performs a search.
        int indexOfName = config.IndexOf(strName, indexOfSection + strSection.Length);

        if (indexOfSection == -1 || indexOfName == -1)
        {
            return null;
        }

        //end without next line because it may at end of file.
        int indexOfReturn = config.IndexOf("\n", indexOfName + strName.Length);

        string ret = string.Empty;
        // With no newline after the value, the rest of the text is returned. A carriage return
        // before a newline stays in the returned string.
        if (indexOfReturn == -1)
        {
            ret = config.Substring(indexOfName + strName.Length);
        }
        else
        {
            ret = config.Substring(indexOfName + strName.Length,
                                   indexOfReturn - indexOfName - strName.Length);
        }
        return ret;
    }
}
