/*
 * Wraps payloads in frames made of a start marker, an optional 4-byte length, the payload and a
 * stop marker, and cuts such frames back out of received bytes. Both directions share the marker
 * bytes and the length setting. Serialize builds a whole frame in one new array. CheckData uses
 * IndexOf to find the first start marker and the first stop marker after it, then removes the
 * consumed bytes from the caller's list, so repeated calls over one buffer yield frames in arrival
 * order.
 */
namespace System.Net.Sockets
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public sealed partial class Win32DataProtocol
    {
        /// <summary>
        /// These marker bytes open and close every frame; both must be non-null because Serialize
        /// and CheckData read their Length.
        /// </summary>
        byte[] m_startflag     = null;
        byte[] m_stopflag    = null;
        /// <summary>
        /// When true, Serialize writes the payload length as a 4-byte integer right after the start
        /// marker.
        /// </summary>
        bool   m_setlength     = false;
        bool   m_usesenddata = true;

        public Win32DataProtocol(string startData, string stopData)
        {
            this.m_startflag = this.GetBytes(startData);
            this.m_stopflag  = this.GetBytes(stopData);
        }

        public Win32DataProtocol(byte[] startData, byte[] stopData)
        {
            this.m_startflag = startData;
            this.m_stopflag  = stopData;
        }

        public Win32DataProtocol(byte[] startData, byte[] stopData, bool SetDataLength)
        {
            this.m_startflag = startData;
            this.m_stopflag  = stopData;
            this.m_setlength = SetDataLength;
        }

        public bool UseSendData
        {
            set
            {
                this.m_usesenddata = value;
            }

            get
            {
                return this.m_usesenddata;
            }
        }

        public bool SetDataLength
        {
            set
            {
                this.m_setlength = value;
            }

            get
            {
                return this.m_setlength;
            }
        }
    
        /// <summary>
        /// Convert a string to Byte Array
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private byte[] GetBytes(string s)
        {
            byte[] l_temp = new byte[s.Length];

            for(int i=0; i<s.Length; i++)
            {
                // Convert.ToByte(char) takes the character code, so "AB" gives {65, 66}, and it
                // throws OverflowException for any character above 255.
                l_temp[i] = Convert.ToByte(s[i]);
            }

            return l_temp;
        }
    
        public byte[] StopData
        {
            get
            {
                return this.m_stopflag;
            }
        }
    
        public byte[] StartData
        {
            get
            {
                return this.m_startflag;
            }
        }

        public byte[] Serialize(byte[] data)
        {
            // The frame size is start + stop + 4 (if length is on) + payload. With 1-byte markers
            // and a 3-byte payload that is 1 + 1 + 4 + 3 = 9, with the payload at offsets 5 to 7
            // and the stop marker at 8.
            byte[] l_temp = new byte[this.m_startflag.Length + this.m_stopflag.Length + (this.m_setlength ? 4:0) + data.Length];

            unsafe
            {
                // fixed pins the new array so the raw pointer stays valid while Marshal writes
                // through it; l_ptr advances past each part as it is written.
                fixed (byte *pResult = l_temp)
                {
                    byte *l_ptr = pResult;

                    Marshal.Copy(this.m_startflag, 0, (IntPtr)l_ptr, this.m_startflag.Length);
                
                    l_ptr += this.m_startflag.Length;

                    if(m_setlength)
                    {
                        // The length is written in the machine's byte order and counts only the
                        // payload, not the markers or the field itself.
                        Marshal.WriteInt32((IntPtr)l_ptr, data.Length);

                        l_ptr+=4;
                    }

                    Marshal.Copy(data, 0, (IntPtr)l_ptr, data.Length);

                    l_ptr+=data.Length;

                    Marshal.Copy(this.m_stopflag, 0, (IntPtr)l_ptr, this.m_stopflag.Length);
                }
            }

            return l_temp;
        }

        /// <summary>
        /// Same layout as Serialize(byte[]), but the payload is the slice of data starting at
        /// offset and lenght bytes long, and the length field records lenght; a slice running past
        /// the end of data makes Marshal.Copy throw.
        /// </summary>
        public byte[] Serialize(byte[] data, int offset, int lenght)
        {
            byte[] l_temp = new byte[this.m_startflag.Length + this.m_stopflag.Length + (this.m_setlength ? 4:0) + lenght];

            unsafe
            {
                fixed (byte *pResult = l_temp)
                {
                    byte *l_ptr = pResult;

                    Marshal.Copy(this.m_startflag, 0, (IntPtr)l_ptr, this.m_startflag.Length);
                
                    l_ptr += this.m_startflag.Length;

                    if(m_setlength)
                    {
                        Marshal.WriteInt32((IntPtr)l_ptr, lenght);

                        l_ptr+=4;
                    }

                    Marshal.Copy(data, offset, (IntPtr)l_ptr, lenght);

                    l_ptr+=lenght;

                    Marshal.Copy(this.m_stopflag, 0, (IntPtr)l_ptr, this.m_stopflag.Length);
                }
            }

            return l_temp;
        }
    
        /// <summary>
        /// Works on a throwaway copy of data, so each call returns at most one frame, drops any
        /// bytes after it, and returns null when no complete frame is present.
        /// </summary>
        public byte[] Deserialize(byte[] data)
        {
            ArrayList l_list = new ArrayList();

            l_list.AddRange(data);

            byte[] l_frame = CheckData(l_list);

            l_list.Clear();

            l_list = null;

            return l_frame;
        }

        public byte[] CheckData(ArrayList m_list)
        {
            int l_startindex = 0;
        
            int l_stopindex = 0;
        
            // The search starts at the list's beginning, so any bytes before the start marker are
            // removed along with the frame.
            l_startindex = IndexOf(m_list, 0, this.m_startflag);

            if(l_startindex == -1)
            {
                return null;
            }

            // With no stop marker yet, null is returned and the list is left untouched, so a
            // partial frame can be completed by bytes appended later.
            if((l_stopindex = IndexOf(m_list, l_startindex + this.m_startflag.Length, this.m_stopflag)) != -1)
            {
                // Example: list [9, S, a, b, E, 7] with markers S and E gives start 1 and stop 4,
                // so the payload length is 4 - 1 - 1 = 2 ({a, b}), and RemoveRange(0, 5) leaves
                // [7]. Only markers are matched, so a length field written by Serialize stays in
                // the returned bytes.
                byte[] l_return = new byte[l_stopindex - l_startindex - this.m_startflag.Length];

                m_list.CopyTo(l_startindex + this.m_startflag.Length, l_return, 0, l_return.Length);

                m_list.RemoveRange(0, l_stopindex + this.m_stopflag.Length);

                return l_return;
            }
        
            return null;
        }

        /// <summary>
        /// Returns the first position at or after m_startindex where all of m_data matches, or -1.
        /// Elements are cast to byte, so the list must hold boxed bytes.
        /// </summary>
        public static int IndexOf(ArrayList m_list, int m_startindex, byte[] m_data)
        {
            int l_datalength = 0;
        
            int l_startindex = -1;
        
            int l_totaldata  = 0;

            for(int i=m_startindex; i<m_list.Count; i++)
            {
                for(l_datalength=0; l_datalength<m_data.Length; l_datalength++)
                {
                    l_totaldata = i+l_datalength;
                    
                    // Once a candidate would run past the end, no later position can fit either,
                    // so the search stops at once.
                    if(m_list.Count <= l_totaldata)
                    {
                        return -1;
                    }
                
                    if((byte)m_list[l_totaldata] != m_data[l_datalength])
                    {
                        l_datalength = 0;
                
                        break;
                    }
                }

                // Only a full match leaves l_datalength equal to the pattern length; an empty
                // pattern matches at m_startindex itself when that index is inside the list.
                if(l_datalength == m_data.Length)
                {
                    l_startindex = i;

                    break;
                }
            }

            return l_startindex;
        }

        /// <summary>
        /// Performs the same search as the ArrayList overload, over a plain byte array.
        /// </summary>
        public static int IndexOf(byte[] m_list, int m_startindex, byte[] m_data)
        {
            int l_datalength = 0;
        
            int l_startindex = -1;
        
            int l_totaldata  = 0;

            for(int i=m_startindex; i<m_list.Length; i++)
            {
                for(l_datalength=0; l_datalength<m_data.Length; l_datalength++)
                {
                    l_totaldata = i+l_datalength;
                    
                    if(m_list.Length <= l_totaldata)
                    {
                        return -1;
                    }
                
                    if(m_list[l_totaldata] != m_data[l_datalength])
                    {
                        l_datalength = 0;
                
                        break;
                    }
                }

                if(l_datalength == m_data.Length)
                {
                    l_startindex = i;

                    break;
                }
            }

            return l_startindex;
        }
    }
}
