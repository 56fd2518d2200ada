// Stand-in for the engine's old web module (WWW, WWWForm): a real HTTP request with System.Net.Http in the
// background (a form is POSTed as application/x-www-form-urlencoded); isDone, error and text are filled when it
// ends; failures are kept in error, never thrown.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
  public class WWWForm
  {
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

    public byte[] data
    {
      get
      {
        List<string> parts = fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
        return Encoding.UTF8.GetBytes(string.Join("&", parts));
      }
    }
  }

  public class WWW : IDisposable
  {
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    readonly CancellationTokenSource cancel = new CancellationTokenSource();
    volatile bool done;

    public string url { get; }
    public bool isDone => done;
    public string error { get; private set; }
    public string text { get; private set; } = "";

    public WWW(string url) : this(url, null) { }

    public WWW(string url, WWWForm form)
    {
      this.url = url;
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
          using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
          {
            text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
          }
        }
        catch (Exception e) { error = e.Message; }
        finally { done = true; }
      });
    }

    public void Dispose() { cancel.Cancel(); }
  }
}
