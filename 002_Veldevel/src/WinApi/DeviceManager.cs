using System;

namespace WinApiNet
{
    /// <summary>
    /// REINSTALL, value 0x20, is the only flag defined.
    /// </summary>
    [Flags]
    public enum CONFIGFLAG
    {
        
        /// <summary>
        /// The driver of the device will be installed.
        /// </summary>
        REINSTALL = 0x00000020,
    }

    /// <summary>
    /// REENUMERATE_NORMAL is 0, so HasFlag(REENUMERATE_NORMAL) is true for every value.
    /// </summary>
    [Flags]
    public enum CM
    {
        /// <summary>
        /// Normal status.
        /// </summary>
        REENUMERATE_NORMAL = 0x00000000,

        /// <summary>
        /// The system performs the reenumeration synchronously.
        /// </summary>
        REENUMERATE_SYNCHRONOUS = 0x00000001,

        /// <summary>
        /// The system reinstalls the device instance.
        /// </summary>
        REENUMERATE_RETRY_INSTALLATION = 0x00000002,

        /// <summary>
        /// The system attempts to perform reenumeration without verifying that all drivers for the device are present.
        /// </summary>
        REENUMERATE_ASYNCHRONOUS = 0x00000004,

        /// <summary>
        /// A mask of all the defined flags: 0 | 1 | 2 | 4 = 7.
        /// </summary>
        REENUMERATE_BITS = REENUMERATE_NORMAL | REENUMERATE_SYNCHRONOUS | REENUMERATE_RETRY_INSTALLATION | REENUMERATE_ASYNCHRONOUS,
    }

}
