/*
 * Provides a static string encryption and hashing helper, a component that sizes the UI drag
 * threshold by screen density, and a base class giving popups cached access to their
 * PopupController. Secure derives a DES key from a password and salt with PBKDF2 and caches the
 * key and IV in static fields. Initialize replaces the password and salt and clears those caches,
 * so the next call derives them again. EncryptName and DecryptName wrap Encrypt and Decrypt so the
 * Base64 output carries no plus, slash or equals characters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace JS
{
	public static class Secure {
	
		/// <summary>
		/// PBKDF2 iteration count: changing it changes the derived key, so text encrypted before
		/// the change no longer decrypts.
		/// </summary>
		private const int Iterations = 555;
		private static string strPassword = "012345678";
		private static string strSalt = "9876543210";
		private static bool hasSetPassword = false;
		/// <summary>
		/// Maps each non-alphanumeric Base64 character to an underscore code; underscore never
		/// occurs in standard Base64, so the codes cannot clash with real output.
		/// </summary>
		private static readonly Dictionary<string, string> replaceMap = new Dictionary<string, string>();
		/// <summary>
		/// Null means not yet derived; GetIV and GetKey fill these on first use and Initialize
		/// resets them.
		/// </summary>
		private static byte[] s_iv;
		private static byte[] s_key;

		private static DESCryptoServiceProvider s_des = new DESCryptoServiceProvider();

		private static MD5CryptoServiceProvider s_md5 = new MD5CryptoServiceProvider();

		private static SHA1CryptoServiceProvider s_sha1 = new SHA1CryptoServiceProvider();
        private static UTF8Encoding s_utf8encoding = new UTF8Encoding();
		static Secure() {
			replaceMap["+"] = "_q";
			replaceMap["/"] = "_p";
			replaceMap["="] = "_m";
		}

		public static void Initialize(string newPassword, string newSalt) {
			strPassword = newPassword;
			strSalt = newSalt;
			hasSetPassword = true;
			s_iv = null;
			s_key = null;
		}

		/// <summary>
		/// For example, if Encrypt yields "Ab+/Cd==", the result is "_Ab_q_pCd_m_m"; the leading
		/// underscore is what DecryptName strips.
		/// </summary>
		public static string EncryptName(string s) {
			string stData = Encrypt(s);
			foreach (KeyValuePair<string, string> pair in replaceMap) {
				stData = stData.Replace(pair.Key, pair.Value);
			}
			return "_" + stData;
		}

		public static string DecryptName(string s) {
			// Drops the leading underscore; an empty string makes Substring throw here, outside
			// Decrypt's try block.
			string stData = s.Substring(1);
			foreach (KeyValuePair<string, string> pair in replaceMap) {
				stData = stData.Replace(pair.Value, pair.Key);
			}
			return Decrypt(stData);
		}

		public static string Encrypt(string s) {
			CheckPasswordSet();
			string stData = Encrypt(s, strPassword);
			return stData;
		}

		public static string Decrypt(string s) {
			CheckPasswordSet();
			string stData = Decrypt(s, strPassword);
			return stData;
		}

		/// <summary>
		/// Test pair: DecryptForTest removes the three characters EncryptForTest adds, and throws
		/// on input shorter than three.
		/// </summary>
		public static string EncryptForTest(string s) {
			CheckPasswordSet();
			return "en_" + s;
		}

		public static string DecryptForTest(string s) {
			CheckPasswordSet();
			return s.Substring(3);
		}

		/// <summary>
		/// Returns the MD5 digest as 32 lowercase hex digits; HashForGoogleId returns SHA-1 as 40.
		/// </summary>
		public static string Hash(string s) {
			return Md5Sum(s);
		}

		public static string HashForGoogleId(string s) {
			return Sha1Sum(s);
		}

		public static string HashForTest(string s) {
			return "hash_" + s;
		}

		private static void CheckPasswordSet() {
		    if (!hasSetPassword) {
            }
		}
	
		/// <summary>
		/// The salt's UTF-8 bytes serve as both the DES IV and the PBKDF2 salt.
		/// </summary>
		private static byte[] GetIV() {
			if (s_iv == null) {
				s_iv = System.Text.Encoding.UTF8.GetBytes (strSalt);
			}
			return s_iv;
		}

		/// <summary>
		/// Calls GetIV first so the salt is cached; PBKDF2 then stretches the password into 8
		/// bytes, the DES key size.
		/// </summary>
		private static byte[] GetKey() {
			if (s_key == null) {
				var ivData = GetIV ();
				Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes (strPassword, ivData, Iterations);
				s_key =  pdb.GetBytes (8);
			}
			return s_key;
		}
		
		/// <summary>
		/// Output is the raw IV followed by the DES ciphertext, all Base64-encoded.
		/// </summary>
		private static string Encrypt(string strPlain, string password)
		{
		    try
		    {
		        byte[] keyData = GetKey();
		        using (MemoryStream memStream = new MemoryStream())
		        {
		            using (CryptoStream crypStream = new CryptoStream(memStream, s_des.CreateEncryptor(keyData, GetIV()),
		                CryptoStreamMode.Write))
		            {
		                byte[] ivData = GetIV();
		                // The IV goes to the underlying stream before any cipher bytes, so Decrypt
		                // can read it back from the front.
		                memStream.Write(ivData, 0, ivData.Length);
		                byte[] plainData = Encoding.UTF8.GetBytes(strPlain);
		                crypStream.Write(plainData, 0, plainData.Length);
		                // Writes the padded final block; ToArray before this would lose the tail
		                // of the ciphertext.
		                crypStream.FlushFinalBlock();
		                return Convert.ToBase64String(memStream.ToArray());
		            }
		        }
		    }
		    catch (Exception)
		    {
		        // Any failure returns the input unchanged, so a failed result is indistinguishable
		        // from plaintext.
		        return strPlain;
		    }
		}

		private static string Decrypt(string strEncript, string password)
		{
		    try
		    {
		        byte[] encriptData = Convert.FromBase64String(strEncript);
		        using (MemoryStream memStream = new MemoryStream(encriptData))
		        {
		            // Reads an IV prefix as long as the current salt's bytes, so the salt must
		            // match the one used when encrypting.
		            byte[] ivData = new byte[GetIV().Length];
		            memStream.Read(ivData, 0, ivData.Length);
		            byte[] keyData = GetKey();

		            using (CryptoStream crypStream = new CryptoStream(memStream,
		                s_des.CreateDecryptor(keyData, ivData),
		                CryptoStreamMode.Read))
		            {
		                using (StreamReader streamReader = new StreamReader(crypStream))
		                {
		                    string result = streamReader.ReadToEnd();
		                    return result;
		                }
		            }
		        }
		    }
		    catch (Exception)
		    {
		        // Bad Base64, a wrong key or bad padding all end here and return the input as
		        // given.
		        return strEncript;
		    }
		}

		private static string Md5Sum(string strToEncrypt)
		{
			return HashInternal(strToEncrypt, s_md5);
		}

		private static string Sha1Sum(string strToEncrypt)
		{
            return HashInternal(strToEncrypt, s_sha1);
		}

        /// <summary>
        /// Each byte becomes two lowercase hex digits, e.g. 0x0a gives "a", padded to "0a"; MD5
        /// already yields 32 characters, so the final PadLeft changes nothing.
        /// </summary>
        private static string HashInternal(string strToEncrypt, HashAlgorithm hashAlgorithm)
        {
            byte[] bytes = s_utf8encoding.GetBytes(strToEncrypt);
            byte[] hash = hashAlgorithm.ComputeHash(bytes);
            string ret = string.Empty;
            for (int i = 0; i < hash.Length; i++)
            {
                ret += Convert.ToString(hash[i], 16).PadLeft(2, '0');
            }
            return ret.PadLeft(32, '0');
        }
	}

    /// <summary>
    /// Converts a physical drag distance to pixels once on Awake: 0.5 cm at 326 dpi gives 0.5 * 326
    /// / 2.54 = 64.17, truncated to 64; when Screen.dpi reports 0 the threshold becomes 0.
    /// </summary>
    public class DragThresholdSetter : MonoBehaviour
    {
        public EventSystem eventSystem;
        public float dragThresholdCM = 0.5f;
        const float inchToCm = 2.54f;
        void Awake()
        {
            SetDragThreshold();
        }
        void SetDragThreshold()
        {
            if (eventSystem != null)
            {
                eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
            }
        }
    }

    /// <summary>
    /// RequireComponent guarantees the PopupController exists, and Controller caches the lookup
    /// after the first access.
    /// </summary>
    [RequireComponent(typeof(PopupController))]
    public abstract class Popup : MonoBehaviour
    {

        private PopupController controller;
        protected PopupController Controller {
            get {
                if (controller == null) {
                    controller = GetComponent<PopupController>();
                }
                return controller;
            }
        }
    }
}
