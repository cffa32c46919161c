using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Garrano.Log.UT;


namespace BimManager.Core.UT.Generic
{
    /// <summary>
    /// Key and IV are fixed for every call. Equal plaintexts give equal ciphertexts, and only the
    /// same two strings reverse them.
    /// </summary>
    public class ViCriptography
    {
        // Chave  do AES (16 caracteres para AES-128)
        private static readonly string keyString = "CHANGE_ME_KEY_16"; //16 CHAR

        // IV  do AES (16 caracteres)
        private static readonly string ivString = "CHANGE_ME_IV__16";   //16 CHAR

        /// <summary>
        /// Metodo de encriptação de string para SaaS
        /// Deve usar apenas chaves de 16 caracteres
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Encrypt(string text = "")
        {

            var encryptedText = string.Empty;

            if (string.IsNullOrEmpty(text))
                return encryptedText;

            try
            {

                // Aes.Create defaults to CBC with PKCS7 padding. Decrypt keeps the same defaults,
                // so the two must change together.
                using (Aes aes = Aes.Create())
                {


                    // Converte a chave e IV de strings ASCII para byte arrays
                    byte[] key_Bytes = Encoding.UTF8.GetBytes(keyString);
                    byte[] iv_Bytes = Encoding.UTF8.GetBytes(ivString);

                    // The key must encode to 16, 24 or 32 bytes and the IV to exactly 16. A
                    // non-ASCII character adds UTF-8 bytes and the setter throws.
                    aes.Key = key_Bytes;
                    aes.IV = iv_Bytes;

                    // Cria o encryptor
                    ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                    using (MemoryStream ms = new MemoryStream())
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        // Insere o texto em UTF8
                        byte[] textCript = Encoding.UTF8.GetBytes(text);
                        cs.Write(textCript, 0, textCript.Length);
                        // This writes the padded last block. For example, a 5-byte text pads to 16
                        // bytes, which is 24 Base64 characters.
                        cs.FlushFinalBlock();

                        // O memory stream vira a array de bytes
                        byte[] encryptedBytes = ms.ToArray();

                        // A array é convertida em bas64 e retornada 
                        return Convert.ToBase64String(encryptedBytes);
                    }
                }
            }
            catch (Exception)
            {

            }
            // This is reached only after an exception. The caller gets the same empty string as
            // for empty input.
            return encryptedText;
        }

        /// <summary>
        /// Faz o registro do tipo de arquivo no Windows
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="description"></param>
        /// <param name="iconFileName"></param>
        /// <exception cref="FileNotFoundException"></exception>
        public static void RegisterFileType(string extension, string description, string iconFileName)
        {

            // Caminho absoluto do ícone na pasta de execução
            string iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, iconFileName);

            // This is checked before any registry write, so a missing icon leaves the registry
            // untouched.
            if (!File.Exists(iconPath))
            {
                throw new FileNotFoundException("O arquivo de ícone não foi encontrado: " + iconPath);
            }

            // Cria ou acessa a chave de registro da extensão
            Microsoft.Win32.RegistryKey extensionKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(extension);
            // The extension key's default value names the description key, which holds the icon.
            extensionKey.SetValue(string.Empty, description);

            // Cria ou acessa a chave de registro da descrição
            Microsoft.Win32.RegistryKey descriptionKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(description);
            descriptionKey.SetValue(string.Empty, description);

            // Associa o ícone ao arquivo
            Microsoft.Win32.RegistryKey iconKey = descriptionKey.CreateSubKey("DefaultIcon");
            iconKey.SetValue(string.Empty, iconPath);

            // Fecha as chaves do registro
            extensionKey.Close();
            descriptionKey.Close();
            iconKey.Close();
        }

        /// <summary>
        /// Bad Base64, null input or invalid padding is logged and yields null, not the empty
        /// string Encrypt returns.
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            try
            {
                using (Aes aes = Aes.Create())
                {
                    // Converte a chave e IV de strings ASCII para byte arrays
                    byte[] key_Bytes = Encoding.UTF8.GetBytes(keyString);
                    byte[] iv_Bytes = Encoding.UTF8.GetBytes(ivString);

                    aes.Key = key_Bytes;
                    aes.IV = iv_Bytes;

                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                    using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(encryptedText)))
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    using (StreamReader textReader = new StreamReader(cs))
                    {
                        return textReader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Decrypt Exception", "");
            }

            return null;
        }

        public static string SerializeEncrypted(object value)
        {
            // Json.NET writes a null value as the text null, so even null encrypts to a non-empty
            // result.
            return Encrypt(JsonConvert.SerializeObject(value));
        }

        public static T DeserializeEncrypted<T>(string value)
        {
            var text = Decrypt(value);

            // A failed Decrypt yields null, which Json.NET rejects with ArgumentNullException.
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
