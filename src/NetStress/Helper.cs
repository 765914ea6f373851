/*
 * Turns a System.Net.Sockets.SocketError code into a short text for display or logging. One static
 * method switches on the code and writes the matching enum member's own name into the caller's ref
 * string. When no case names the code, it writes a fixed fallback text instead. Nothing is kept
 * between calls, and the returned integer carries no information, so the string is the only
 * result.
 */
namespace NetStress
{
    using System.Net.Sockets;

    /// <summary>
    /// Has no fields. It is declared without an access modifier, so the class is internal and its
    /// method can be reached only from this assembly.
    /// </summary>
    class Helper
    {
        /// <summary>
        /// The result travels through strErrMessage, which is overwritten on every path, so
        /// whatever the caller passed in is lost; because the parameter is ref, the caller must
        /// assign the variable before the call. Example: passing SocketError.TimedOut leaves
        /// strErrMessage as "TimedOut" and returns 0. The text is an enum member name, not a
        /// sentence, so callers get identifiers such as "ConnectionRefused".
        /// </summary>
        public static int HandleSocketError(System.Net.Sockets.SocketError iSocketExceptionErrCode, ref string strErrMessage)
        {
            // Never reassigned below, so the method returns 0 for every input, listed or not; only
            // the message tells one code from another.
            int iRetVal = 0;

            // Each case writes the name of the same member it tests, so for any listed code the
            // message equals iSocketExceptionErrCode.ToString(). The switch differs from a plain
            // ToString only in its default branch.
            switch (iSocketExceptionErrCode)
            {
                // Case order has no effect: C# forbids two cases with the same constant, so each
                // code matches at most one branch, and a new code can be added anywhere in the
                // list.
                case System.Net.Sockets.SocketError.AccessDenied:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.AccessDenied.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.AddressAlreadyInUse:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.AddressAlreadyInUse.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.AddressFamilyNotSupported:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.AddressFamilyNotSupported.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.AddressNotAvailable:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.AddressNotAvailable.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.AlreadyInProgress:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.AlreadyInProgress.ToString();
                        break;
                    }
                // ConnectionAborted, ConnectionRefused and ConnectionReset each get their own
                // name, so a caller can tell a refused connect from a dropped link by the text
                // alone.
                case System.Net.Sockets.SocketError.ConnectionAborted:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ConnectionAborted.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ConnectionRefused:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ConnectionRefused.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ConnectionReset:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ConnectionReset.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.DestinationAddressRequired:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.DestinationAddressRequired.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.Disconnecting:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.Disconnecting.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.Fault:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.Fault.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.HostDown:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.HostDown.ToString();
                        break;
                    }
                // HostNotFound, TryAgain, NoRecovery and NoData come from name resolution rather
                // than from a socket transfer, yet they share this one mapping with the transfer
                // errors.
                case System.Net.Sockets.SocketError.HostNotFound:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.HostNotFound.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.HostUnreachable:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.HostUnreachable.ToString();
                        break;
                    }
                // InProgress, IOPending and WouldBlock name operations that have not finished
                // rather than ones that failed. This method maps them like any other code and
                // leaves any retry decision to the caller.
                case System.Net.Sockets.SocketError.InProgress:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.InProgress.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.Interrupted:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.Interrupted.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.InvalidArgument:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.InvalidArgument.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.IOPending:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.IOPending.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.IsConnected:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.IsConnected.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.MessageSize:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.MessageSize.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NetworkDown:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NetworkDown.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NetworkReset:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NetworkReset.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NetworkUnreachable:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NetworkUnreachable.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NoBufferSpaceAvailable:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NoBufferSpaceAvailable.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NoData:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NoData.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NoRecovery:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NoRecovery.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NotConnected:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NotConnected.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NotInitialized:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NotInitialized.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.NotSocket:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.NotSocket.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.OperationAborted:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.OperationAborted.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.OperationNotSupported:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.OperationNotSupported.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ProcessLimit:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ProcessLimit.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ProtocolFamilyNotSupported:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ProtocolFamilyNotSupported.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ProtocolNotSupported:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ProtocolNotSupported.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ProtocolOption:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ProtocolOption.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.ProtocolType:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.ProtocolType.ToString();
                        break;
                    }
                // SocketError.SocketError is the enum's generic, unspecified failure member. It
                // yields the text "SocketError", which differs from the default text given to
                // codes that are not listed.
                case System.Net.Sockets.SocketError.SocketError:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.SocketError.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.Shutdown:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.Shutdown.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.SocketNotSupported:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.SocketNotSupported.ToString();
                        break;
                    }
                // Success is mapped as well, so passing a non-error code gives "Success" rather
                // than the fallback text; the return value is still 0.
                case System.Net.Sockets.SocketError.Success:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.Success.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.SystemNotReady:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.SystemNotReady.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.TimedOut:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.TimedOut.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.TooManyOpenSockets:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.TooManyOpenSockets.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.TryAgain:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.TryAgain.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.TypeNotFound:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.TypeNotFound.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.VersionNotSupported:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.VersionNotSupported.ToString();
                        break;
                    }
                case System.Net.Sockets.SocketError.WouldBlock:
                    {
                        strErrMessage = System.Net.Sockets.SocketError.WouldBlock.ToString();
                        break;
                    }

                // Reached by any value that no case names, such as an integer cast to SocketError
                // that matches no member. The numeric code is not included, so two different
                // unknown codes produce the same message.
                default:
                    {
                        strErrMessage = "Unknown socket error";
                        break;
                    }
            }
            // Every branch above assigns strErrMessage and then breaks to here, so the ref value
            // is always set when the method returns.
            return iRetVal;
        }
    }
}
