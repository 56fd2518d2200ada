// Stand-in for the engine's UI module (UnityEngine.UI.Text): nothing is drawn; the text component keeps its
// text and font for the scripts (LocaText) to set.
namespace UnityEngine.UI
{
  public class Text : Behaviour
  {
    public string text = "";
    public Font font;
  }
}
