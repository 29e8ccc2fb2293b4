/*
 * Stand-in for the Blowfish wrapper BlowFishCS.BlowFish, which no registry serves: the one call
 * 036 makes (JsonUtil.SetCheckKey), new BlowFish(key).Encrypt_CBC(text), over BouncyCastle's
 * Blowfish engine. The key is the UTF-8 bytes of the key text; the result is the random 8-byte
 * IV followed by the CBC cipher text of the UTF-8 text (PKCS#7 padding), in lower-case hex.
 */
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace BlowFishCS
{
    public class BlowFish
    {
        private readonly byte[] key;

        public BlowFish(string key)
        {
            this.key = Encoding.UTF8.GetBytes(key);
        }

        public string Encrypt_CBC(string text)
        {
            byte[] iv = new byte[8];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(iv);
            }
            var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
            cipher.Init(true, new ParametersWithIV(new KeyParameter(key), iv));
            byte[] body = cipher.DoFinal(Encoding.UTF8.GetBytes(text));

            StringBuilder hex = new StringBuilder();
            foreach (byte b in iv)
            {
                hex.Append(b.ToString("x2"));
            }
            foreach (byte b in body)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
