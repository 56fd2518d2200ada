// Stand-in for the engine's old web module (WWW, WWWForm): a real HTTP request with System.Net.Http in the
// background (a form is POSTed as application/x-www-form-urlencoded); the answer is not kept, and failures are
// never thrown.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
  public class WWWForm
  {
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

    public byte[] data
    {
      get
      {
        List<string> parts = fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
        return Encoding.UTF8.GetBytes(string.Join("&", parts));
      }
    }
  }

  public class WWW
  {
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    public WWW(string url, WWWForm form)
    {
      Task.Run(async () =>
      {
        try
        {
          HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
          if (form != null)
          {
            request.Content = new ByteArrayContent(form.data);
            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
          }
          using (HttpResponseMessage response = await client.SendAsync(request)) { }
        }
        catch (Exception) { }
      });
    }
  }
}
