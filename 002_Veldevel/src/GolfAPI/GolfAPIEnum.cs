/*
 * Lists the golf API names and golf target servers, with values starting at 0.
 */
namespace Veldevel.GolfAPI
{
    public enum GolfAPIName
    {
        GOLFAPI_STOREINFO,
        GOLFAPI_UNLOCK,
        GOLFAPI_PRACTICE,
        GOLFAPI_GAMESTATUS,
        GOLFAPI_ROOMMOVE
    }

    /// <summary>
    /// This enum is distinct from EVTELIN.Common.TargetServer, so a file importing both namespaces
    /// must qualify the name.
    /// </summary>
    public enum TargetServer
    {
        Golf_Target_Dev,
        Golf_Target_Test,
        Golf_Target_Run,
    }

}
