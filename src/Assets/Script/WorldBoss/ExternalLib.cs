/*
 * Wraps the native crypt_compress library for encrypting and decrypting files, URLs and message
 * bodies. Each public wrapper forwards to the native export when Const.IS_ENCRYPT is set and
 * returns its status code. Otherwise the file calls do nothing and return 0, and the URL and
 * content calls copy the input into the output builder unchanged. EncryptString and DecryptString
 * reuse two static builders as output and header buffers, clearing them on each call and returning
 * a copy of the result.
 */
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

public class ExternalLib
{
    const string DLLName = "crypt_compress";
    [DllImport(DLLName)]
    static extern int tool_init();

    [DllImport(DLLName)]
    static extern int encrypt_file(string pf_path, string now_local_path);

    [DllImport(DLLName)]
    static extern int decrypt_file(string local_cache_file_path, string target_path);

    [DllImport(DLLName)]
    static extern int encrypt_url(StringBuilder pf_url, StringBuilder url, int url_len);

    [DllImport(DLLName)]
    static extern int decrypt_url(string url, StringBuilder pf_url, int url_len);

    [DllImport(DLLName)]
    static extern int encrypt_content(StringBuilder pf_msg_buf, int msg_len, StringBuilder msg_buf, int buf_len, StringBuilder headers, int headers_length);

    [DllImport(DLLName)]
    static extern int decrypt_content(string encrypt_msg_buf, int encrypt_msg_length, StringBuilder msg_buf, int buf_length, StringBuilder headers, int headers_length);

    [DllImport(DLLName)]
    static extern void Test();

    /// <summary>
    /// Output buffer shared by EncryptString and DecryptString; its capacity, Const.MAX_URL_LEN, is
    /// also the buffer length passed to the native side.
    /// </summary>
    static StringBuilder g_result = new StringBuilder(Const.MAX_URL_LEN);
    /// <summary>
    /// Header output buffer for the same two helpers; it is cleared on every call and its contents
    /// are never returned.
    /// </summary>
    static StringBuilder g_headers = new StringBuilder(Const.MAX_URL_LEN);

    public static int EncryptInit()
    {
        if (Const.IS_ENCRYPT) 
            return tool_init();
        return 0;
    }
    public static int EncryptFile(string path,string now_local_path)
    {
        if (Const.IS_ENCRYPT) return encrypt_file(path,now_local_path);
        return 0;
    }
    public static int DecryptFile(string local_cache_file_path, string target_path)
    {
        if (Const.IS_ENCRYPT) return decrypt_file(local_cache_file_path, target_path);
        return 0;
    }
    public static int EncryptUrl(StringBuilder pf_url, StringBuilder url, int url_len)
    {
        if (Const.IS_ENCRYPT)
            return encrypt_url(pf_url, url, url_len);
        // With encryption off, setting Length to 0 first makes url hold exactly pf_url instead of
        // appending to earlier contents; url_len is not used on this path.
        url.Length = 0;
        url.Append(pf_url);
        return 0;
    }

    public static int DecryptUrl(string url, StringBuilder pf_url, int url_len)
    {
        if (Const.IS_ENCRYPT)
            return decrypt_url(url, pf_url, url_len);
        pf_url.Length = 0;
        pf_url.Append(url);
        return 0;
    }

    public static int EncryptContent(StringBuilder pf_msg_buf, int msg_len, StringBuilder msg_buf, int buf_len, StringBuilder headers, int headers_length)
    {
        if (Const.IS_ENCRYPT)
            return encrypt_content(pf_msg_buf, msg_len, msg_buf, buf_len, headers, headers_length);
        msg_buf.Length = 0;
        msg_buf.Append(pf_msg_buf);
        return 0;
    }

    public static int DecryptContent(string encrypt_msg_buf, int encrypt_msg_length, StringBuilder msg_buf, int buf_length, StringBuilder headers, int headers_length)
    {   
        if (Const.IS_ENCRYPT)
            return decrypt_content(encrypt_msg_buf, encrypt_msg_length, msg_buf, buf_length, headers, headers_length);
        msg_buf.Length = 0;
        msg_buf.Append(encrypt_msg_buf);
        return 0;
    }


    public static string EncryptString(string msg_buf)
    {
        // Null or empty input returns an empty string without touching the shared buffers or
        // calling the native library.
        if (string.IsNullOrEmpty(msg_buf))
            return string.Empty;
        StringBuilder msg = new StringBuilder(msg_buf);
        g_result.Length = 0;
        g_headers.Length = 0;
        // Unlike EncryptContent, this calls the native routine whatever Const.IS_ENCRYPT is;
        // msg.Length is the character count of the input.
        int xx = encrypt_content(msg, msg.Length, g_result, Const.MAX_URL_LEN, g_headers, Const.MAX_URL_LEN);
        Debug.LogError(xx);
        // ToString copies the shared buffer, so the returned string is not affected when the next
        // call clears g_result.
        return g_result.ToString();
    }
    public static string DecryptString(string encrypt_msg_buf)
    {
        if (string.IsNullOrEmpty(encrypt_msg_buf))
            return string.Empty;
        g_result.Length = 0;
        g_headers.Length = 0;
        // The native status code is discarded, so the result is whatever g_result holds after the
        // call, starting from the empty buffer cleared above.
        decrypt_content(encrypt_msg_buf, encrypt_msg_buf.Length, g_result, Const.MAX_URL_LEN, g_headers, Const.MAX_URL_LEN);
        return g_result.ToString();
    }

    // 测试函数
    public static void test()
    {
        Test();
    }
}
