/*
 * Provides string encryption helpers: AES-128 in CBC mode with PKCS7 padding and uppercase hex
 * output, and a repeating-key XOR wrapped in Base64. EncryptParam chains Base64 and then AES. Each
 * AES call builds its own Rijndael object from CreateRijndael and clears it afterwards, so calls
 * share no cipher state. Base64 and hex conversion come from DGMisc.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class DGCipher
{
    public const string XorKey = "XOR_KEY_PLACEHOLDER";

    public static RijndaelManaged CreateRijndael()
    {
        string key = "PLACEHOLDER_KEY1";
        string iv = "fedcba9876543210";

        RijndaelManaged rijndael = new RijndaelManaged();

        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.PKCS7;
        // Key and IV strings are read as UTF-8 bytes and must each come to 16 bytes to match the
        // 128-bit key and block sizes set here.
        rijndael.KeySize = 128;
        rijndael.BlockSize = 128;
        rijndael.Key = Encoding.UTF8.GetBytes(key);
        rijndael.IV = Encoding.UTF8.GetBytes(iv);

        return rijndael;
    }
    
    public static string EncryptParam(string text)
    {
        // A 5-byte input Base64s to 8 characters, pads to one 16-byte block and comes back as 32
        // hex digits.
        string base64String = DGMisc.EncodeBase64(text);
        string result = EncryptAES(base64String);

        return result;
    }

    #region AES

    public static string EncryptAES(string text)
    {
        RijndaelManaged alg = CreateRijndael();

        byte[] outBlock = null;
        ICryptoTransform encryptor = null;

        if (text == null)
        {
            // Null is encrypted as empty text, which still yields one full padding block of 32 hex
            // digits.
            text = string.Empty;
        }

        try
        {
            encryptor = alg.CreateEncryptor();

            byte[] txt = new UTF8Encoding().GetBytes(text);
            outBlock = encryptor.TransformFinalBlock(txt, 0, txt.Length);
        }
        catch (Exception ex)
        {
			Debug.LogError(ex.Message);
            // Any failure is logged and rethrown as ArgumentException for parameter "text", so
            // callers see one exception type.
            throw new ArgumentException("text is not a valid string!(Encrypt)", "text");
        }
        finally
        {
            if (alg != null)
            {
                // Runs on success and on failure, clearing the algorithm and disposing the
                // transform.
                alg.Clear();
            }
            if (encryptor != null)
            {
                encryptor.Dispose();
            }
        }

        return DGMisc.byte2Hex(outBlock);
    }

    public static string DecryptAES(string text)
    {
        RijndaelManaged alg = CreateRijndael();

        byte[] outBlock = null;
        ICryptoTransform decryptor = null;

        // Unlike EncryptAES, null and empty input are rejected here.
        if (text == null || text == string.Empty)
        {
            throw new ArgumentException("text is not null.");
        }

        try
        {
            decryptor = alg.CreateDecryptor();

            // Bad hex, a length that is not a whole number of 16-byte blocks, or wrong padding all
            // end in the ArgumentException below.
            byte[] txt = DGMisc.hex2Byte(text);
            outBlock = decryptor.TransformFinalBlock(txt, 0, txt.Length);
        }
        catch (Exception ex)
        {
			Debug.LogError(ex.Message);
            throw new ArgumentException("text is not a valid string!(Decrypt)", "text");
        }
        finally
        {
            if (alg != null)
            {
                alg.Clear();
            }
            if (decryptor != null)
            {
                decryptor.Dispose();
            }
        }

        return new UTF8Encoding().GetString(outBlock);
    }

    #endregion

    #region XOR

    static string xor(string source)
    {
        string key = XorKey;
        string result = string.Empty;

        for (int i = 0; i < source.Length; i++)
        {
            // The key doubles whenever the index passes its end, so key[i] always exists; applying
            // the same XOR twice restores the text, which is how DecryptXOR reverses EncryptXOR.
            if (i > key.Length - 1)
            {
                key += key;
            }

            result += (char)(source[i] ^ key[i]);
        }

        return result;
    }

    #endregion

    public static string EncryptXOR(string text)
    {
        // The XOR result can hold control characters, so it is UTF-8 encoded and then
        // Base64-wrapped.
        return DGMisc.EncodeBase64(xor(text));
    }

    public static string DecryptXOR(string text)
    {
        return xor(DGMisc.DecodeBase64(text));
    }
}
