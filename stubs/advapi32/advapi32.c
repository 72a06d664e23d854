/*
 * A small stand-in for the Windows registry API (advapi32), written from the calls of
 * OrcaCustomActions.Win32's Registry64Key: RegOpenKeyExW, RegCreateKeyExW, RegCloseKey,
 * RegGetValueW and RegSetValueExW. Keys and values live in memory for the life of the process:
 * a key tree under the predefined roots, values by name with type and bytes. Names are UTF-16
 * (as .NET marshals CharSet.Unicode strings) and compared without regard to ASCII case.
 * Built as libadvapi32.so, which Mono finds for DllImport("advapi32.dll") next to the assembly.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

typedef uint16_t WCHAR;
typedef uintptr_t HKEY;
typedef int32_t LONG;
typedef uint32_t DWORD;

#define ERROR_SUCCESS           0
#define ERROR_FILE_NOT_FOUND    2
#define ERROR_ACCESS_DENIED     5
#define ERROR_INVALID_HANDLE    6
#define ERROR_OUTOFMEMORY       14
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA         234
#define ERROR_UNSUPPORTED_TYPE  1630

#define KEY_QUERY_VALUE 0x0001
#define KEY_SET_VALUE   0x0002

#define REG_SZ     1
#define REG_DWORD  4
#define REG_CREATED_NEW_KEY     1
#define REG_OPENED_EXISTING_KEY 2

typedef struct Value {
    WCHAR *name;
    DWORD type;
    uint8_t *data;
    DWORD size;
    struct Value *next;
} Value;

typedef struct Key {
    WCHAR *name;
    struct Key *children;
    struct Key *next;
    Value *values;
} Key;

/* HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_USERS */
static Key roots[4];

/* Open handles: a handle is (slot + 1) * 4, as small as Windows handles, never a root. */
#define MAX_HANDLES 4096
static struct { Key *key; DWORD sam; } handles[MAX_HANDLES];

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static WCHAR fold(WCHAR c) { return (c >= 'A' && c <= 'Z') ? (WCHAR)(c + 32) : c; }

static size_t wlen(const WCHAR *s) { size_t n = 0; if (s) while (s[n]) n++; return n; }

/* Compares a stored name with the first n chars of s; a NULL or empty name is the default "". */
static int name_eq(const WCHAR *name, const WCHAR *s, size_t n)
{
    if (wlen(name) != n) return 0;
    for (size_t i = 0; i < n; i++)
        if (fold(name[i]) != fold(s[i])) return 0;
    return 1;
}

static WCHAR *wdup(const WCHAR *s, size_t n)
{
    WCHAR *d = malloc((n + 1) * sizeof(WCHAR));
    if (!d) return NULL;
    if (n) memcpy(d, s, n * sizeof(WCHAR));
    d[n] = 0;
    return d;
}

/* The key a handle stands for, or NULL; *sam gets its access rights. */
static Key *resolve(HKEY h, DWORD *sam)
{
    uint32_t low = (uint32_t)h;
    if ((h == low || h >> 32 == 0xFFFFFFFFu) && low >= 0x80000000u && low <= 0x80000003u) {
        *sam = 0xFFFFFFFFu;
        return &roots[low - 0x80000000u];
    }
    if (h == 0 || h % 4 != 0 || h / 4 > MAX_HANDLES) return NULL;
    *sam = handles[h / 4 - 1].sam;
    return handles[h / 4 - 1].key;
}

static HKEY new_handle(Key *k, DWORD sam)
{
    for (int i = 0; i < MAX_HANDLES; i++)
        if (!handles[i].key) {
            handles[i].key = k;
            handles[i].sam = sam;
            return (HKEY)(i + 1) * 4;
        }
    return 0;
}

/* Walks a backslash-separated path below k; creates missing keys when create is set.
   *created tells whether the last key was new. Returns NULL when a key is missing. */
static Key *walk(Key *k, const WCHAR *path, int create, int *created)
{
    if (created) *created = 0;
    size_t len = wlen(path), i = 0;
    while (i < len) {
        size_t j = i;
        while (j < len && path[j] != '\\') j++;
        if (j > i) {
            Key *c = k->children;
            while (c && !name_eq(c->name, path + i, j - i)) c = c->next;
            if (!c) {
                if (!create) return NULL;
                c = calloc(1, sizeof(Key));
                if (!c || !(c->name = wdup(path + i, j - i))) { free(c); return NULL; }
                c->next = k->children;
                k->children = c;
                if (created) *created = 1;
            } else if (created) {
                *created = 0;
            }
            k = c;
        }
        i = j + 1;
    }
    return k;
}

static Value *find_value(Key *k, const WCHAR *name)
{
    size_t n = wlen(name);
    for (Value *v = k->values; v; v = v->next)
        if (name_eq(v->name, name, n)) return v;
    return NULL;
}

/* The RRF_RT_* bit that accepts a value type. */
static DWORD type_bit(DWORD type)
{
    switch (type) {
    case 0: case 1: case 2: case 3: case 4: return 1u << type;
    case 7: return 0x20;  /* REG_MULTI_SZ */
    case 11: return 0x40; /* REG_QWORD */
    default: return 0;
    }
}

LONG RegOpenKeyExW(HKEY hKey, const WCHAR *lpSubKey, DWORD ulOptions, DWORD samDesired, HKEY *phkResult)
{
    (void)ulOptions;
    if (!phkResult) return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    DWORD sam;
    LONG rc = ERROR_SUCCESS;
    Key *k = resolve(hKey, &sam);
    if (!k) rc = ERROR_INVALID_HANDLE;
    else if (!(k = walk(k, lpSubKey, 0, NULL))) rc = ERROR_FILE_NOT_FOUND;
    else if (!(*phkResult = new_handle(k, samDesired))) rc = ERROR_OUTOFMEMORY;
    pthread_mutex_unlock(&lock);
    return rc;
}

LONG RegCreateKeyExW(HKEY hKey, const WCHAR *lpSubKey, DWORD Reserved, const WCHAR *lpClass, DWORD dwOptions,
                     DWORD samDesired, const void *lpSecurityAttributes, HKEY *phkResult, DWORD *lpdwDisposition)
{
    (void)Reserved; (void)lpClass; (void)dwOptions; (void)lpSecurityAttributes;
    if (!lpSubKey || !phkResult) return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    DWORD sam;
    int created = 0;
    LONG rc = ERROR_SUCCESS;
    Key *k = resolve(hKey, &sam);
    if (!k) rc = ERROR_INVALID_HANDLE;
    else if (!(k = walk(k, lpSubKey, 1, &created))) rc = ERROR_OUTOFMEMORY;
    else if (!(*phkResult = new_handle(k, samDesired))) rc = ERROR_OUTOFMEMORY;
    else if (lpdwDisposition) *lpdwDisposition = created ? REG_CREATED_NEW_KEY : REG_OPENED_EXISTING_KEY;
    pthread_mutex_unlock(&lock);
    return rc;
}

LONG RegCloseKey(HKEY hKey)
{
    pthread_mutex_lock(&lock);
    DWORD sam;
    LONG rc = ERROR_SUCCESS;
    if (!resolve(hKey, &sam)) rc = ERROR_INVALID_HANDLE;
    else if (!((uint32_t)hKey & 0x80000000u)) handles[hKey / 4 - 1].key = NULL;
    pthread_mutex_unlock(&lock);
    return rc;
}

LONG RegSetValueExW(HKEY hKey, const WCHAR *lpValueName, DWORD Reserved, DWORD dwType, const uint8_t *lpData, DWORD cbData)
{
    (void)Reserved;
    if (cbData && !lpData) return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    DWORD sam;
    LONG rc = ERROR_SUCCESS;
    Key *k = resolve(hKey, &sam);
    uint8_t *copy = malloc(cbData ? cbData : 1);
    if (!k) rc = ERROR_INVALID_HANDLE;
    else if (!(sam & KEY_SET_VALUE)) rc = ERROR_ACCESS_DENIED;
    else if (!copy) rc = ERROR_OUTOFMEMORY;
    else {
        Value *v = find_value(k, lpValueName);
        if (!v) {
            v = calloc(1, sizeof(Value));
            if (!v || !(v->name = wdup(lpValueName, wlen(lpValueName)))) { free(v); rc = ERROR_OUTOFMEMORY; goto out; }
            v->next = k->values;
            k->values = v;
        }
        if (cbData) memcpy(copy, lpData, cbData);
        free(v->data);
        v->data = copy;
        v->size = cbData;
        v->type = dwType;
        copy = NULL;
    }
out:
    free(copy);
    pthread_mutex_unlock(&lock);
    return rc;
}

LONG RegGetValueW(HKEY hkey, const WCHAR *lpSubKey, const WCHAR *lpValue, DWORD dwFlags, DWORD *pdwType, void *pvData, DWORD *pcbData)
{
    if (pvData && !pcbData) return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    DWORD sam;
    LONG rc = ERROR_SUCCESS;
    Key *k = resolve(hkey, &sam);
    Value *v = NULL;
    if (!k) { rc = ERROR_INVALID_HANDLE; goto out; }
    if (wlen(lpSubKey) == 0 && !(sam & KEY_QUERY_VALUE)) { rc = ERROR_ACCESS_DENIED; goto out; }
    if (!(k = walk(k, lpSubKey, 0, NULL)) || !(v = find_value(k, lpValue))) { rc = ERROR_FILE_NOT_FOUND; goto out; }
    if (!(type_bit(v->type) & dwFlags)) { rc = ERROR_UNSUPPORTED_TYPE; goto out; }

    /* Strings come back ending in a NUL even when stored without one. */
    DWORD size = v->size;
    int is_string = v->type == REG_SZ || v->type == 2;
    int add_nul = is_string && (size < 2 || v->data[size - 1] || v->data[size - 2]);
    if (is_string && (size & 1)) size++;
    DWORD need = size + (add_nul ? 2 : 0);
    if (pdwType) *pdwType = v->type;
    if (pvData) {
        if (*pcbData < need) {
            rc = ERROR_MORE_DATA;
        } else {
            memset(pvData, 0, need);
            memcpy(pvData, v->data, v->size);
        }
    }
    if (pcbData) *pcbData = need;
out:
    pthread_mutex_unlock(&lock);
    return rc;
}
