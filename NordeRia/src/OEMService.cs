/*
 * Loads per-OEM branding settings from two XML files in the application's base directory into
 * public static fields. LoadConfig first gets the OEM id from OEMID.xml through GetOEMID, then,
 * for any id other than "0", finds the element named "ID_" plus that id under the Config root of
 * OEMConfig.xml and copies its children into the fields. Fields keep their initial values until
 * LoadConfig runs, and whenever a file, id or element is absent.
 */
using System;
using System.IO;
using System.Xml;


public static class OEMService
{
    public static string OEMID = "0";
    public static string LoginLogoImage = "";
    public static string  LogoImage = "";
    public static string SystemName = "";
    public static string WelcomLoginText = "";
    public static string NoteTitile = "";

    public static string GetXMLPath()
    {
        string path = AppDomain.CurrentDomain.BaseDirectory + "OEMConfig.xml";
        return path;
    }

    public static string GetOEMIDXMLPath()
    {
        string path = AppDomain.CurrentDomain.BaseDirectory + "OEMID.xml";
        return path;
    }

    public static string GetOEMID()
    {
        string oemid = "0";
        XmlDocument docOEM = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities referenced by the
        // file.
        docOEM.XmlResolver = null;
        string filepathOEM = GetOEMIDXMLPath();

        if (File.Exists(filepathOEM))
        {
            docOEM.Load(filepathOEM);
            if (docOEM.GetElementsByTagName("OEMID").Count > 0)
            {
                // The id is the trimmed text of the root element's OEMID child; a missing file or
                // element leaves the result "0".
                oemid = docOEM.DocumentElement["OEMID"].InnerText.Trim();
            }
        }
        return oemid;
    }

    public static void LoadConfig()
    {

        try
        {

            OEMID = GetOEMID();

            // An id of "0", empty or whitespace means no OEM branding, so the fields keep their
            // defaults.
            if (OEMID == "0" || string.IsNullOrWhiteSpace(OEMID))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string filepath = GetXMLPath();

            if (!File.Exists(filepath))
            {
                return;
            }

            doc.Load(filepath);

            string relativePath = null;
            // For example, an id of 12 selects the element named ID_12.
            string oemkey = "ID_" + OEMID;
            XmlNodeList xnl = doc.SelectSingleNode("Config").ChildNodes;
            foreach (XmlNode xn in xnl)
            {
                // Each matching element is applied in document order, so a later duplicate
                // overwrites earlier values. Unknown child names are ignored.
                if (xn.Name == oemkey)
                {
                    XmlElement xe = (XmlElement)xn;
                    XmlNodeList xnX = xe.ChildNodes;
                    foreach (XmlNode node in xnX)
                    {
                        switch (node.Name)
                        {
                            case "LoginLogoImage":
                                relativePath = node.InnerText.Trim();
                                // The configured text is appended to the base directory unchanged,
                                // so image paths are read relative to the application folder.
                                LoginLogoImage = AppDomain.CurrentDomain.BaseDirectory + relativePath;
                                break;
                            case "LogoImage":
                                relativePath = node.InnerText.Trim();
                                LogoImage = AppDomain.CurrentDomain.BaseDirectory + relativePath;
                                break;
                            case "SystemName":
                                SystemName = node.InnerText.Trim();
                                break;
                            case "WelcomLoginText":
                                WelcomLoginText = node.InnerText.Trim();
                                break;
                            case "NoteTitile":
                                NoteTitile = node.InnerText.Trim();
                                break;
 
                        }

                    }

                }
            }

        }
        catch
        {

        }
    }
}
