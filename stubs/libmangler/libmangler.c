/* Stand-in for the native web filter library (libmangler), which is not built here: the entry points 072's binding
 * (ThreatProtection.Wrapper's Libmangler) imports, answering in the library's JSON replies ({"data": ...} or {}).
 * It filters no traffic: it holds three URL categories (adblock, tracking, malware; all on) that can be switched,
 * and one site (id 3) that has loaded one malware URL (id 7), blocked until a filter is set on it. It starts only once
 * initialised with a certificate and its key (the filter's HTTPS proxy needs them). Built by the tests' project
 * (tests/LorbeRel.Tests, with gcc) into their output folder, where the binding finds it. */
#include <stdio.h>
#include <string.h>
#include <time.h>

static const char *ok = "{}";
static char reply[1024];
static int initialised;
static int categories[] = {1, 1, 1};
static int url_state = 2; /* LibmanglerUserFilterState: 1 none, 2 blocked, 3 allowed */

const char *LibMangler_Init(int port, const char *cert, const char *key, const char *path, int update_interval,
    const char *database_path, const char *app_name, const char *app_version, int events_prod)
{
    initialised = cert && *cert && key && *key;
    return initialised ? ok : "{\"error\":{\"code\":1,\"message\":\"no certificate\"}}";
}

const char *LibMangler_Start(void) { return initialised ? ok : NULL; }
const char *LibMangler_Stop(void) { return ok; }
const char *LibMangler_Exit(void) { initialised = 0; return ok; }
const char *LibMangler_SetToken(const char *token) { return ok; }
const char *LibMangler_SetEndpoint(const char *endpoint) { return ok; }
const char *LibMangler_SetReporterCallback(void *callback) { return ok; }
const char *LibMangler_Version(void) { return "1.4.2"; }

const char *LibMangler_GenerateCertificate(const char *issuer)
{
    snprintf(reply, sizeof reply, "{\"data\":{\"Public\":\"certificate of %s\",\"Private\":\"key of %s\"}}", issuer, issuer);
    return reply;
}

const char *LibMangler_Categories_Get(void)
{
    snprintf(reply, sizeof reply, "{\"data\":["
        "{\"Id\":1,\"Title\":\"Ads\",\"Category\":\"adblock\",\"Description\":\"\",\"Enabled\":%s},"
        "{\"Id\":2,\"Title\":\"Trackers\",\"Category\":\"tracking\",\"Description\":\"\",\"Enabled\":%s},"
        "{\"Id\":3,\"Title\":\"Malware\",\"Category\":\"malware\",\"Description\":\"\",\"Enabled\":%s}]}",
        categories[0] ? "true" : "false", categories[1] ? "true" : "false", categories[2] ? "true" : "false");
    return reply;
}

const char *LibMangler_Categories_SetEnable(int category_id, int enable)
{
    if (category_id >= 1 && category_id <= 3) categories[category_id - 1] = enable;
    return ok;
}

const char *LibMangler_Stats_GetReferersInfo(long since)
{
    snprintf(reply, sizeof reply, "{\"data\":[{\"Referer\":\"example.test\",\"RefererId\":3,\"FilterState\":1,"
        "\"BlockedCount\":%d,\"AllowedCount\":%d,\"StatsBlockCount\":1,\"Timestamp\":%ld}]}",
        url_state == 2, url_state == 3, (long)time(NULL));
    return reply;
}

const char *LibMangler_Stats_GetRefererInfo(int referer_id, long since)
{
    if (referer_id != 3) return "{\"data\":[]}";
    snprintf(reply, sizeof reply, "{\"data\":[{\"Category\":\"malware\",\"Urls\":[{\"UrlId\":7,"
        "\"Url\":\"http://malware.test/x\",\"FilterState\":%d,\"Timestamp\":%ld}]}]}", url_state, (long)time(NULL));
    return reply;
}

const char *LibMangler_UserFilter_SetNarrow(int referer_id, int url_id, int state)
{
    if (referer_id == 3 && url_id == 7) url_state = state;
    return ok;
}

const char *LibMangler_UserFilter_UpdateAllNarrowForReferrer(int referer_id, int state)
{
    if (referer_id == 3) url_state = state;
    return ok;
}

const char *LibMangler_UserFilter_SetWide(int referer_id, int state) { return ok; }
const char *LibMangler_UserFilter_Clear(void) { url_state = 2; return ok; }
const char *LibMangler_UserFilter_ClearOne(int referer_id) { if (referer_id == 3) url_state = 2; return ok; }
const char *LibMangler_Stats_Clear(void) { return ok; }
const char *LibMangler_Stats_ClearOne(int referer_id) { return ok; }
