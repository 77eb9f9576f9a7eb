/*
 * Wraps System.IO.Ports.SerialPort in helpers that report failures as return codes and do not
 * rethrow. uart_Open builds and opens a port from a comma-separated settings string and hands it
 * back through a ref parameter. The other methods take that open port for timeouts, text or binary
 * writes, binary reads and buffer counts. uart_Close empties the receive buffer before closing.
 */
namespace TortaVel
{
    using System;
    using System.IO.Ports;

    public class WinPAC
    {
        static WinPAC()
        {
        }

        /// <summary>
        /// Settings are port, baud, parity, data bits and stop bits, e.g. "COM1:,9600,N,8,1". Fewer
        /// than five fields, or non-numeric numbers, throw before the try block and so reach the
        /// caller; an Open failure returns -1 and leaves port unchanged.
        /// </summary>
        public int uart_Open(ref SerialPort port, string settings)
        {
            SerialPort uart = new SerialPort();
            char[] separator = new char[] { ',' };
            string[] strArray = settings.Split(separator);
            string str = ":";
            // Colons are trimmed from both ends, so "COM1:" becomes "COM1".
            uart.PortName = strArray[0].Trim(str.ToCharArray());
            uart.BaudRate = Convert.ToInt32(strArray[1]);
            switch (strArray[2])
            {
                case "N":
                case "n":
                    uart.Parity = Parity.None;
                    break;

                case "O":
                case "o":
                    uart.Parity = Parity.Odd;
                    break;

                case "E":
                case "e":
                    uart.Parity = Parity.Even;
                    break;

                // Any parity letter other than N, O or E falls back to no parity.
                default:
                    uart.Parity = Parity.None;
                    break;
            }
            uart.DataBits = Convert.ToInt32(strArray[3]);
            switch (Convert.ToByte(strArray[4]))
            {
                case 1:
                    uart.StopBits = StopBits.One;
                    break;

                case 2:
                    uart.StopBits = StopBits.Two;
                    break;

                // Stop-bit values other than 1 and 2 fall back to one stop bit.
                default:
                    uart.StopBits = StopBits.One;
                    break;
            }
            try
            {
                uart.Open();
                port = uart;
            }
            catch (Exception)
            {
                int num = -1;
                return num;
            }
            return 0;
        }

        public bool uart_Close(SerialPort port)
        {
            try
            {
                // Unread input is read out and dropped before closing; any exception, such as on
                // an already closed port, returns false.
                int bytesToRead = port.BytesToRead;
                byte[] buffer = new byte[bytesToRead];
                port.Read(buffer, 0, bytesToRead);
                port.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void uart_SetTimeOut(ref SerialPort port, int msec, int ctoType)
        {
            // 0 sets both timeouts, 1 and 2 set only the read timeout, 3 sets only the write
            // timeout, and any other value sets both.
            switch (ctoType)
            {
                case 0:
                    port.WriteTimeout = msec;
                    port.ReadTimeout = msec;
                    return;

                case 1:
                    port.ReadTimeout = msec;
                    return;

                case 2:
                    port.ReadTimeout = msec;
                    return;

                case 3:
                    port.WriteTimeout = msec;
                    return;

                default:
                    port.WriteTimeout = msec;
                    port.ReadTimeout = msec;
                    return;
            }
        }

        public bool uart_Send(SerialPort port, string data)
        {
            try
            {
                port.Write(data);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool uart_BinSend(SerialPort port, byte[] buf, uint len)
        {
            try
            {
                port.Write(buf, 0, (int) len);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public uint uart_GetDataSize(SerialPort port, int data_type)
        {
            uint num;
            // 0 asks for bytes waiting to be read, 1 for bytes still queued to send, and any other
            // value gives 0.
            switch (data_type)
            {
                case 0:
                    num = (uint) port.BytesToRead;
                    break;

                case 1:
                    num = (uint) port.BytesToWrite;
                    break;

                default:
                    num = 0;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Reads into buf from index 0 and returns false on any exception, such as a read timeout.
        /// </summary>
        public bool uart_BinRecv(SerialPort port, byte[] buf, uint len)
        {
            try
            {
                port.Read(buf, 0, (int) len);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool uart_BinRecv(SerialPort port, ref byte data)
        {
            try
            {
                // On failure, data keeps the value it had before the call.
                data = (byte) port.ReadByte();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
