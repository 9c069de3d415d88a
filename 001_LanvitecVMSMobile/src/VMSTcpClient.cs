/*
 * Subclasses TcpClient without adding members, so it behaves as TcpClient.
 */
using System.Net.Sockets;

namespace Lanvitec.VMS.Mobile
{
    public class VMSTcpClient : TcpClient
    {
        public VMSTcpClient() : base()
        {
        }
    }
}
