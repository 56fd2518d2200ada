// Stand-in for the loca library (BrinozaTools.ILocaManager): loads a loca file and looks texts up.
// File format (UTF-8 XML):
//   <loca>
//     <section name="Default"><text id="FONT">std</text><text id="BUTTON_NEWS">News</text></section>
//     <section name="Other">...</section>
//   </loca>
// A text is found by "Section.ID" (e.g. "Default.FONT"); its content is taken as written.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace BrinozaTools
{
  public class ILocaManager
  {
    private static ILocaManager instance;
    private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public static ILocaManager Instance()
    {
      if (instance == null) instance = new ILocaManager();
      return instance;
    }

    public void LoadFromText(byte[] bytes)
    {
      XmlDocument doc = new XmlDocument();
      using (MemoryStream stream = new MemoryStream(bytes)) doc.Load(stream);
      texts.Clear();
      foreach (XmlElement section in doc.DocumentElement.SelectNodes("section"))
        foreach (XmlElement text in section.SelectNodes("text"))
          texts[section.GetAttribute("name") + "." + text.GetAttribute("id")] = text.InnerText;
    }

    public string this[string id]
    {
      get { string text; return texts.TryGetValue(id, out text) ? text : null; }
    }

    public string GetUsedCharacterSet()
    {
      return new string(texts.Values.SelectMany(t => t).Distinct().ToArray());
    }
  }
}
