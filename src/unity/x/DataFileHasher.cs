/*
 * Detects changes made to a file outside the app. An MD5 hash of the file, as Base64, is stored in
 * PlayerPrefs under one key. persisthash records the current hash. asserthash throws
 * AssertHashException when the file's hash differs from the stored one, and clean removes the
 * stored hash. An unreadable file gives a null hash, so persisthash deletes the key and asserthash
 * skips its check.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using DBG = jargon.unity.x.DBG;

namespace jargon.unity.x
{
public class DataFileHasher
{
    private DataFileHasher () { }

    private static readonly string savedhashKey = "savefile_hash";

    public static void asserthash (string path)
    {
        _asserthash (path);
    }

    public static void persisthash (string path)
    {
        _persisthash (path);
    }

    public static void clean (string path)
    {
        _clean (path);
    }

    /* ============================== */

    private static void _asserthash (string path)
    {
        // GetString returns an empty string when the key is missing, so the first check after
        // clean or install always passes.
        string prev = PlayerPrefs.GetString (savedhashKey);
        string curr = hashcode (path);
        if (curr != null && prev != null && prev.Length > 0)
        {
            if (!curr.Equals (prev))
            {
                throw new AssertHashException ();
            }
        }
    }

    private static void _persisthash (string path)
    {
        string curr = hashcode (path);
        if (curr != null)
        {
            PlayerPrefs.SetString (savedhashKey,curr);
        }
        else
        {
            // Removes any old hash so a later assert does not compare against a file that could
            // not be read.
            PlayerPrefs.DeleteKey (savedhashKey);
        }
        // Save writes PlayerPrefs to disk at once instead of waiting for a normal quit.
        PlayerPrefs.Save ();
    }

    private static void _clean (string path)
    {
        PlayerPrefs.DeleteKey (savedhashKey);
        PlayerPrefs.Save ();
    }
    
    private static string hashcode (string path)
    {
        string code = null;
        FileStream fs = null;
        try
        {
            // FileMode.Open throws for a missing file; the catch turns that into a null hash.
            fs = File.Open (path,FileMode.Open);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
            byte[] md5hash = md5.ComputeHash (fs);
            // A 16-byte MD5 digest becomes a 24-character Base64 string.
            code = Convert.ToBase64String (md5hash);
        }
        catch (Exception x)
        {
            DBG.m (x);
            code = null;
        }
        finally
        {
            // Closed in finally so the file is released even when hashing fails.
            if (fs != null) fs.Close ();
        }
        return code;
    }
}

/// <summary>
/// Thrown by asserthash, with no message, when the stored and current hashes differ.
/// </summary>
public class AssertHashException : Exception
{
#region constructors

    public AssertHashException () : base () { }

#endregion
}
}
