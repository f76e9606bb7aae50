/*
 * Exposes a password as a SecureString through a read-only property.
 */
using System.Security;

namespace Veldevel.EVTELIN.Common
{
    public interface IHavePassword
    {
        SecureString Password { get; }
    }
}
