/*
 * Wraps a payload in a frame for a given reader id: fixed start and address bytes, the reader id,
 * a length byte, the payload, two checksum bytes and an end byte. The checksum is an XOR over the
 * header and payload, written as ASCII text.
 */
namespace PacketFraming
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    internal class FrameEncoder
    {
        
        public FrameEncoder()
        {
        }
        
        public static byte[] BuildFrame(byte readerId, byte[] data)
        {
            // 253 is 2 ^ 255, so the checksum covers the start and address bytes, then the
            // reader id, length and payload. Example: reader id 16 with empty data gives 253 ^ 16 ^ 3
            // = 238.
            byte checksum = (byte)(253 ^ readerId ^ (data.Length + 3) ^ ComputeChecksum(data));
            string hexText = string.Format(Utility.DecodeBase64Unicode("ewAwADoAWAB9AA=="), checksum);
            byte[] hexBytes = global::System.Text.Encoding.ASCII.GetBytes(hexText);
            byte checksumHigh;
            byte checksumLow;
            // A one-character checksum text is padded in front with 48, the ASCII code of '0'.
            // Longer text keeps only its first two bytes.
            if (hexBytes.Length == 1)
            {
                checksumHigh = 48;
                checksumLow = hexBytes[0];
            }
            else
            {
                checksumHigh = hexBytes[0];
                checksumLow = hexBytes[1];
            }
            // Seven bytes surround the payload, so empty data gives a 7-byte frame.
            byte[] frame = new byte[(7 + data.Length)];
            frame[0] = 2;
            frame[1] = 255;
            frame[2] = readerId;
            // Convert.ToByte throws OverflowException when the data is longer than 252 bytes.
            frame[3] = global::System.Convert.ToByte((data.Length + 3));
            global::System.Array.Copy(data, 0, frame, 4, data.Length);
            frame[(7 + data.Length) - 3] = checksumHigh;
            frame[(7 + data.Length) - 2] = checksumLow;
            frame[(7 + data.Length) - 1] = 3;
            return frame;
        }
        
        /// <summary>
        /// XOR of every byte. Empty input returns 0, and {1, 2, 3} gives 0.
        /// </summary>
        public static byte ComputeChecksum(byte[] data)
        {
            byte checksum = 0;
            foreach (byte value in data)
            {
                checksum = (byte)(checksum ^ value);
            }
            return checksum;
        }
        
        /// <summary>
        /// Array.Copy throws when offset plus length runs past the end of the source.
        /// </summary>
        public static byte[] CopySegment(byte[] source, int offset, int length)
        {
            byte[] segment = new byte[length];
            global::System.Array.Copy(source, offset, segment, 0, length);
            return segment;
        }
    }
}
