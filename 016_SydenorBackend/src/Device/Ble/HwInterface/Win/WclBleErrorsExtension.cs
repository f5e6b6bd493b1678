/*
 * Turns integer Windows Bluetooth LE result codes into readable text using an XML codebook. The
 * codebook is the Unity text asset named win-ble-errors, parsed once into a shared static document
 * the first time a lookup needs it. Error2String is an int extension that walks the document from
 * framework to category to entry to find the matching code.
 */
using System;
using System.Linq;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
    /// <summary>
    /// Windows Bluetooth low-energy (APIs) errors codebook
    /// </summary>
    public static class WclBleErrorsExtension
    {
        /// <summary>
        /// Data from link
        /// https://docs.elementscompiler.com/API/Shared/WCL_BluetoothLE/?page=/API/WCL_BluetoothLE/Classes/WclErrors_API/WclErrors_API.htm#Error_Codes_and_Meanings
        /// </summary>
        private static readonly System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        /// <summary>
        /// Set only after LoadXml succeeds, so if loading throws, the flag stays false and the next
        /// lookup tries again.
        /// </summary>
        private static bool initialized = false;

        public static void InitializeErrorCodeTable()
        {
            if (initialized)
            {
                return;
            }

            var winBleErrorsSource = UnityEngine.Resources.Load<UnityEngine.TextAsset>("win-ble-errors");
            var textData = winBleErrorsSource.text;
            Doc.LoadXml(textData);
            initialized = true;
        }

        public static string Error2String(this int code)
        {
            if (!initialized)
            {
                InitializeErrorCodeTable();
            }

            if (code == 0)
            {
                return "Success";
            }

            var found = false;
            // The expected layout is root children as frameworks with a name attribute, each
            // holding categories with a name attribute, each holding entries with a hex value
            // attribute, a const attribute and the description as inner text.
            var nodes = Doc.DocumentElement?.ChildNodes;

            var framework = "";
            var category = "";
            var constant = "";
            var description = "";

            foreach (System.Xml.XmlNode framNode in nodes)
            {
                framework = framNode.Attributes["name"].InnerText;
                foreach (System.Xml.XmlNode level2 in framNode.ChildNodes)
                {
                    category = level2.Attributes["name"].InnerText;
                    foreach (System.Xml.XmlNode level3 in level2.ChildNodes)
                    {
                        // The value is parsed as base 16, so an entry with value 1F matches code
                        // 31; the first match wins and the three breaks leave every loop.
                        if (System.Convert.ToInt32(level3.Attributes["value"].InnerText, 16) == code)
                        {
                            constant = level3.Attributes["const"].InnerText;
                            description = level3.InnerText;
                            found = true;
                        }

                        if (found) break;
                    }

                    if (found) break;
                }

                if (found) break;
            }

            if (!found)
            {
                // An unknown code comes back as bare uppercase hex, for example 255 gives FF and
                // -1 gives FFFFFFFF.
                return code.ToString("X");
            }

            return string.Format("Error: 0x{0:X}\n", code) + "Framework: " + framework + "\nCategory: " +
                   category + "\nConstant: " + constant + "\nDescription: " + description;
        }
    }
}
