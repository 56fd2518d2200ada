using System;
using System.Text;

/// <summary>
/// The savegame's cipher: RC4 over the UTF-8 bytes of the text with the UTF-8 bytes of the key,
/// stored as Base64 so PlayerPrefs can hold it. Decrypt reverses Encrypt.
/// </summary>
public static class RC4
{
  public static string Encrypt(string _key, string _text)
  {
    return Convert.ToBase64String(Apply(_key, Encoding.UTF8.GetBytes(_text)));
  }

  public static string Decrypt(string _key, string _text)
  {
    return Encoding.UTF8.GetString(Apply(_key, Convert.FromBase64String(_text)));
  }

  /// RC4 key schedule and keystream XORed over _data (the same for both directions).
  static byte[] Apply(string _key, byte[] _data)
  {
    byte[] key = Encoding.UTF8.GetBytes(_key);
    byte[] s = new byte[256];
    for (int i = 0; i < 256; i++)
      s[i] = (byte)i;
    for (int i = 0, j = 0; i < 256; i++)
    {
      j = (j + s[i] + key[i % key.Length]) & 255;
      byte t = s[i]; s[i] = s[j]; s[j] = t;
    }

    byte[] result = new byte[_data.Length];
    for (int n = 0, i = 0, j = 0; n < _data.Length; n++)
    {
      i = (i + 1) & 255;
      j = (j + s[i]) & 255;
      byte t = s[i]; s[i] = s[j]; s[j] = t;
      result[n] = (byte)(_data[n] ^ s[(s[i] + s[j]) & 255]);
    }
    return result;
  }
}

/// <summary>
/// Object form of RC4: Encrypt turns InClearText into CryptedText.
/// </summary>
public class RC4Engine
{
  string key;

  public string InClearText;
  public string CryptedText;

  public RC4Engine(string _key)
  {
    key = _key;
  }

  public void Encrypt()
  {
    CryptedText = RC4.Encrypt(key, InClearText);
  }
}
