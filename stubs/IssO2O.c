/* Stand-in for the native dongle library IssO2O (no dongle and no licence can be had here).
 * InitPos always refuses and GetDongleInfo finds no dongle, so the licence check stays in force. */

int InitPos(const char *prodType, const char *appName, const char *dataSource,
            const char *dbName, const char *uid, const char *pwd, int spid)
{
    return 1;
}

int GetDongleInfo(const char *ip, const char *dbName, char *info, int len)
{
    return 0;
}
