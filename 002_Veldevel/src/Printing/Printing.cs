/*
 * Declares the printer connector, baud rate, print format, VAN and printer enums.
 */
namespace EVTELIN.Common.Printing
{
    public enum ConnectorType
    {
        COM,
        LPT,
        USB
    }

    enum BaudRate
    {
        /// <summary>
        /// Each value equals its rate, so casting to int gives the number; for example, _9_6K gives
        /// 9600.
        /// </summary>
        _115_2K = 115200,
        _57_6K = 57600,
        _38_4K = 38400,
        _19_2K = 19200,
        _9_6K = 9600,
        _4_8K = 4800,
        _2_4K = 2400,
    }

    public enum PrintFormat
	{
        RECEIPT,
        ORDERECEIPT,
        ORDERSHEET,
        TEST,
        CLOSESHEET,
        ORDERCUSTOMER,
        RIDERSHEET
	}

    public enum VANType
	{
        NICE,
        SMARTRO
	}

    /// <summary>
    /// PrinterCommand and PrinterType have identical members, but they are separate types and need
    /// an explicit cast to convert.
    /// </summary>
    public enum PrinterCommand
	{
        EPSON,
        SAM4S
	}

    public enum PrinterType
	{
        EPSON,
        SAM4S
	}
}
