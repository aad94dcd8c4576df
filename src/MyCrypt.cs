using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reads the downloaded Lua file format: each line is one source line, AES-encrypted (CBC, PKCS7)
/// and written as Base64 of the 16-byte IV followed by the cipher text.
/// </summary>
public class MyCrypt
{
    byte[] m_Key;

    public MyCrypt(string key)
    {
        m_Key = Encoding.UTF8.GetBytes(key);
    }

    public string Decrypt(List<string> lines, bool newLine)
    {
        StringBuilder text = new StringBuilder();
        using (Aes aes = Aes.Create())
        {
            aes.Key = m_Key;
            foreach (string line in lines)
            {
                if (line.Trim() == string.Empty)
                {
                    continue;
                }
                byte[] data = Convert.FromBase64String(line.Trim());
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv);
                text.Append(Encoding.UTF8.GetString(plain));
                if (newLine)
                {
                    text.Append("\n");
                }
            }
        }
        return text.ToString();
    }
}
