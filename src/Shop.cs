using System.Security.Cryptography;
using System.Text;

public static class Shop
{
    /// <summary>
    /// MD5 of the UTF-8 text as lower-case hex.
    /// </summary>
    public static string Md5Sum (string text) {
        byte[] hash = MD5.HashData (Encoding.UTF8.GetBytes (text));
        StringBuilder hex = new StringBuilder ();
        foreach (byte b in hash) hex.Append (b.ToString ("x2"));
        return hex.ToString ();
    }
}
