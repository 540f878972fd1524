/* Stand-in for SQLite.Interop.dll, the native library of the System.Data.SQLite provider, which no registry
   serves for every machine here. The provider's plain sqlite3_* calls resolve through this library's link to
   the machine's libsqlite3; here are only the *_interop entry points it calls, and the two SQL functions that
   its SQL uses: last_rows_affected() and CHARINDEX(needle, haystack). */
#include <string.h>
#include <sqlite3.h>

static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

/* 1-based position in characters of the first needle in the haystack, 0 if it is absent */
static void charindex(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    const char *needle = (const char *)sqlite3_value_text(argv[0]);
    const char *haystack = (const char *)sqlite3_value_text(argv[1]);
    const char *found, *p;
    int position = 1;
    if (!needle || !haystack)
        return;
    found = strstr(haystack, needle);
    if (!found)
        position = 0;
    for (p = haystack; found && p < found; p++)
        if ((*p & 0xC0) != 0x80)
            position++;
    sqlite3_result_int(ctx, position);
}

int sqlite3_open_interop(const char *name, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(name, db, flags, vfs);
    if (rc == SQLITE_OK)
        rc = sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
    if (rc == SQLITE_OK)
        rc = sqlite3_create_function(*db, "charindex", 2, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
    return rc;
}

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int bytes, sqlite3_stmt **stmt, const char **tail, int *tailLength)
{
    int rc = sqlite3_prepare_v2(db, sql, bytes, stmt, tail);
    *tailLength = *tail ? bytes - (int)(*tail - sql) : 0;
    return rc;
}

int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }
int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }

static const char *with_length(const char *text, int *length)
{
    *length = text ? (int)strlen(text) : 0;
    return text;
}

const char *sqlite3_column_name_interop(sqlite3_stmt *stmt, int i, int *length)
{
    return with_length(sqlite3_column_name(stmt, i), length);
}

const char *sqlite3_column_decltype_interop(sqlite3_stmt *stmt, int i, int *length)
{
    return with_length(sqlite3_column_decltype(stmt, i), length);
}

const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *stmt, int i, int *length)
{
    return with_length(sqlite3_bind_parameter_name(stmt, i), length);
}

const char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int i, int *length)
{
    const char *text = (const char *)sqlite3_column_text(stmt, i);
    *length = sqlite3_column_bytes(stmt, i);
    return text;
}
