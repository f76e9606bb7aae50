/*
 * Declares enums for calendar items, room status, table mode and table type; all use implicit
 * values starting at 0.
 */
namespace Veldevel.ViewModel
{
    public enum CalendarItemType
    {
        Day,
        OtherDay,
        WeekTotal
    }

    public enum RoomStatus
    {
        Lobby_Lock,
        Lobby_UnLock,
        Practice,
        InGame_Normal,
        InGame_Competition
    }

    public enum TableMode
    {
        Display,
        Setting
    }

    public enum TableType
    {
        Empty,
        Set,
        Order
    }
}
