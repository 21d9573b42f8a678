using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace ValneVio
{
    /// <summary>
    /// 生成邀请二维码: the download page carrying the player's invitation code.
    /// </summary>
    public class CreatQR : MonoBehaviour
    {
        private const int QRSize = 256;

        public void Btn_CreatQr(RawImage rawImage)
        {
            string content = UpdateVersionForm.DownloadUrl + "?inviteCode=" + MonoSingleton<GameMgr>.INS.mPlayerInfo.InvitaitionCode;
            BitMatrix matrix = new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, QRSize, QRSize);

            Texture2D texture = new Texture2D(QRSize, QRSize);
            for (int x = 0; x < QRSize; x++)
            {
                for (int y = 0; y < QRSize; y++)
                {
                    // Texture rows run bottom up, matrix rows top down.
                    texture.SetPixel(x, QRSize - 1 - y, matrix[x, y] ? Color.black : Color.white);
                }
            }
            texture.Apply();
            rawImage.texture = texture;
        }
    }
}
