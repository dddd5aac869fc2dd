namespace NorneRia.Classes.Authorization
{
    /// <summary>
    /// Role names a Basic-authenticated principal gets.
    /// </summary>
    public static class RCriteria
    {
        public enum ROLES
        {
            K1041_User_Super_Visor = 1041,
            K2042_Action_Command_User = 2042
        }
    }
}
