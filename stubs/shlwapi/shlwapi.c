/*
 * Replacement for StrCmpLogicalW from shlwapi.dll, a Windows DLL that Mono lacks. Mono loads this
 * library (libshlwapi.so) in its place for [DllImport("shlwapi.dll")].
 * Compares two UTF-16 strings the way Explorer orders file names: runs of digits compare by their
 * numeric value ("2" before "10"), other characters compare without regard to ASCII case.
 * Returns -1, 0 or 1.
 */
#include <stdint.h>

static int is_digit(uint16_t c) { return c >= '0' && c <= '9'; }

static uint16_t lower(uint16_t c) { return (c >= 'A' && c <= 'Z') ? (uint16_t)(c + 32) : c; }

int StrCmpLogicalW(const uint16_t *a, const uint16_t *b)
{
    if (!a || !b) return a == b ? 0 : (a ? 1 : -1);
    while (*a && *b) {
        if (is_digit(*a) && is_digit(*b)) {
            const uint16_t *ea, *eb;
            while (*a == '0' && is_digit(a[1])) a++;
            while (*b == '0' && is_digit(b[1])) b++;
            for (ea = a; is_digit(*ea); ea++) ;
            for (eb = b; is_digit(*eb); eb++) ;
            /* a longer run without leading zeros is the larger number */
            if (ea - a != eb - b) return (ea - a) < (eb - b) ? -1 : 1;
            for (; a < ea; a++, b++)
                if (*a != *b) return *a < *b ? -1 : 1;
            continue;
        }
        if (lower(*a) != lower(*b)) return lower(*a) < lower(*b) ? -1 : 1;
        a++;
        b++;
    }
    return *a ? 1 : (*b ? -1 : 0);
}
