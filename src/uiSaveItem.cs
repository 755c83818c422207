/*
 * A list entry for one save file. InitData reads the file as XML up to the first meta element,
 * builds a localized label from its data attribute, falls back to the file name, and cuts the
 * label to maxletters characters plus "...". Activate asks the MenuMgr to load that file and is
 * ignored until MenuMgr.CanLoadTimeForMenuItems.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml;

public class uiSaveItem : MonoBehaviour {

    string saveFile;
    
    public void Activate()
    {
        if (Time.time < MenuMgr.CanLoadTimeForMenuItems)
        { return; }

        MenuMgr mgr = FindObjectOfType<MenuMgr>();

        if (mgr)
        {
            mgr.StartLoadingGame(saveFile);
        }
    }
    
    int maxletters = 80;

    public void InitData(string file)
    {
        saveFile = file;
        Text tx = GetComponentInChildren<Text>();

        if (tx)
        {
            string str = string.Empty;
            string meta = string.Empty;

            using (XmlReader reader = XmlReader.Create(file))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element: // The node is an element.

                            if (reader.Name == "meta")
                            {
                                meta = reader.GetAttribute("data");
                                // Closing the reader makes the next Read return false, so parsing
                                // stops after the first meta element.
                                reader.Close();
                                break;
                            }

                            break;
                    }
                }
            }

            if (meta != string.Empty)
            {
                str = LocalizationSys.GetWithKey("ID0809") + " ";

                // The part up to and including " - " is copied as is, and the word after it is
                // used as a localization key. E.g. "A - KEY rest" gives prefix + "A - " +
                // localized KEY + " rest"; with no space after the key, a second localized text is
                // appended instead.
                int ldInd = meta.IndexOf(" - ");
                str += meta.Substring(0, ldInd + 3);
                meta = meta.Substring(ldInd + 3);

                int spInd = meta.IndexOf(" ");
                if (spInd < 0)
                {
                    str += LocalizationSys.GetWithKey(meta) + " " + LocalizationSys.GetWithKey("ID1105");
                }
                else
                {
                    str += LocalizationSys.GetWithKey(meta.Substring(0, spInd)) + meta.Substring(spInd);
                }
            }

            if (str == string.Empty)
            {
                str = Path.GetFileNameWithoutExtension(file);
            }

            // E.g. a 95-character label shows its first 80 characters followed by "...".
            if (str.Length > maxletters)
            {
                tx.text = str.Substring(0, maxletters) + "...";
            }
            else
            {
                tx.text = str;
            }
        }
    }

}
