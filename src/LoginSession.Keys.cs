internal partial class LoginSession
{
    // Separa l'UserID del password a la cookie: "id|P:password".
    private const string keySeparatorSPL = "|P:";
}
