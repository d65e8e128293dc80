/* Stand-in for zallevan.dll (the native coin library CoinBase.cs imports): same exports, deterministic results, no real cryptography. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef unsigned char u8;
typedef uint32_t u32;
typedef unsigned __int128 u128;

/* ---- SHA-256; its constants are worked out from the primes when the library loads ---- */
static u32 K[64], H0[8];

static u128 iroot(u128 t, int cube) /* largest x with x^2 (or x^3) <= t */
{
    u128 lo = 0, hi = (u128)1 << 40;
    while (lo < hi) {
        u128 m = (lo + hi + 1) / 2;
        if ((cube ? m * m * m : m * m) <= t) lo = m; else hi = m - 1;
    }
    return lo;
}

__attribute__((constructor)) static void sha_init(void)
{
    int n = 0;
    for (u32 p = 2; n < 64; p++) {
        int prime = 1;
        for (u32 d = 2; d * d <= p; d++) if (p % d == 0) { prime = 0; break; }
        if (!prime) continue;
        K[n] = (u32)iroot((u128)p << 96, 1);
        if (n < 8) H0[n] = (u32)iroot((u128)p << 64, 0);
        n++;
    }
}

#define ROR(x, n) (((x) >> (n)) | ((x) << (32 - (n))))
static void sha_block(u32 *h, const u8 *b)
{
    u32 w[64], v[8];
    for (int i = 0; i < 16; i++) w[i] = (u32)b[4 * i] << 24 | (u32)b[4 * i + 1] << 16 | (u32)b[4 * i + 2] << 8 | b[4 * i + 3];
    for (int i = 16; i < 64; i++)
        w[i] = w[i - 16] + (ROR(w[i - 15], 7) ^ ROR(w[i - 15], 18) ^ (w[i - 15] >> 3)) + w[i - 7] + (ROR(w[i - 2], 17) ^ ROR(w[i - 2], 19) ^ (w[i - 2] >> 10));
    memcpy(v, h, sizeof v);
    for (int i = 0; i < 64; i++) {
        u32 t1 = v[7] + (ROR(v[4], 6) ^ ROR(v[4], 11) ^ ROR(v[4], 25)) + ((v[4] & v[5]) ^ (~v[4] & v[6])) + K[i] + w[i];
        u32 t2 = (ROR(v[0], 2) ^ ROR(v[0], 13) ^ ROR(v[0], 22)) + ((v[0] & v[1]) ^ (v[0] & v[2]) ^ (v[1] & v[2]));
        memmove(v + 1, v, 7 * sizeof(u32));
        v[4] += t1;
        v[0] = t1 + t2;
    }
    for (int i = 0; i < 8; i++) h[i] += v[i];
}

static void sha256(const u8 *m, size_t n, u8 out[32])
{
    u32 h[8];
    u8 last[128] = {0};
    size_t full = n / 64 * 64, rest = n - full, tail = rest < 56 ? 64 : 128;
    memcpy(h, H0, sizeof h);
    for (size_t i = 0; i < full; i += 64) sha_block(h, m + i);
    memcpy(last, m + full, rest);
    last[rest] = 0x80;
    for (int i = 0; i < 8; i++) last[tail - 1 - i] = (u8)((uint64_t)n * 8 >> (8 * i));
    for (size_t i = 0; i < tail; i += 64) sha_block(h, last + i);
    for (int i = 0; i < 32; i++) out[i] = (u8)(h[i / 4] >> (24 - 8 * (i % 4)));
}

/* ---- text helpers ---- */
static void hs(u8 out[32], const char *fmt, ...) /* sha256 of the printf text */
{
    va_list a, b;
    va_start(a, fmt);
    va_copy(b, a);
    int n = vsnprintf(NULL, 0, fmt, a);
    char *s = malloc(n + 1);
    vsnprintf(s, n + 1, fmt, b);
    va_end(a);
    va_end(b);
    sha256((const u8 *)s, n, out);
    free(s);
}

static void tohex(char *d, const u8 *s, int n)
{
    for (int i = 0; i < n; i++) sprintf(d + 2 * i, "%02x", s[i]);
    d[2 * n] = 0;
}

static int fromhex(u8 *d, const char *s, int n) /* exactly 2n hex digits */
{
    for (int i = 0; i < 2 * n; i++) {
        char c = s[i];
        int v = c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;
        if (v < 0) return 0;
        if (i % 2) d[i / 2] |= v; else d[i / 2] = (u8)(v << 4);
    }
    return s[2 * n] == 0;
}

static const char *B58 = "123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";
static const char *R58 = "rpshnaf39wBUDNEGHJKLM4PQRST7VWXYZ2bcdeCg65jkm8oFqi1tuvAxyz"; /* XRP's order */

static char *b58enc(const u8 *b, int n, const char *al)
{
    u8 d[160];
    int z = 0, len = 0;
    while (z < n && !b[z]) z++;
    for (int i = z; i < n; i++) {
        int c = b[i];
        for (int j = 0; j < len; j++) { c += 256 * d[j]; d[j] = c % 58; c /= 58; }
        while (c) { d[len++] = c % 58; c /= 58; }
    }
    char *o = malloc(z + len + 1), *p = o;
    for (int i = 0; i < z; i++) *p++ = al[0];
    while (len) *p++ = al[d[--len]];
    *p = 0;
    return o;
}

static int b58dec(const char *s, const char *al, u8 *out, int max) /* byte count, or -1 */
{
    u8 d[128];
    int z = 0, len = 0;
    while (s[z] == al[0]) z++;
    for (int i = z; s[i]; i++) {
        const char *q = strchr(al, s[i]);
        if (!q) return -1;
        int c = (int)(q - al);
        for (int j = 0; j < len; j++) { c += 58 * d[j]; d[j] = c & 255; c >>= 8; }
        while (c) { if (len == 128) return -1; d[len++] = c & 255; c >>= 8; }
    }
    if (z + len > max) return -1;
    memset(out, 0, z);
    for (int j = 0; j < len; j++) out[z + j] = d[len - 1 - j];
    return z + len;
}

static void cks(u8 out[4], const char *tag, const u8 *b, int n) /* 4 check bytes: sha256(tag:hex) */
{
    char hx[2 * 72 + 1]; /* n <= 72 */
    u8 h[32];
    tohex(hx, b, n);
    hs(h, "%s:%s", tag, hx);
    memcpy(out, h, 4);
}

/* ---- keys: a private key carries its secret and its public half; children come from either half alike ---- */
typedef struct { u8 s[32], p[32]; } key;

static void cpub(u8 p[32], unsigned long long i)
{
    char hx[65];
    tohex(hx, p, 32);
    hs(p, "cpub:%s:%llu", hx, i);
}

static void cprv(key *k, unsigned long long i)
{
    char hx[65];
    tohex(hx, k->s, 32);
    hs(k->s, "cprv:%s:%llu", hx, i);
    cpub(k->p, i);
}

static void pubof(key *k)
{
    char hx[65];
    tohex(hx, k->s, 32);
    hs(k->p, "pub:%s", hx);
}

static char *xprv(const key *k) /* "zprv" + hex(secret|pub|check) */
{
    u8 b[68];
    char *o = malloc(4 + 136 + 1);
    memcpy(b, k->s, 32);
    memcpy(b + 32, k->p, 32);
    cks(b + 64, "zprv", b, 64);
    strcpy(o, "zprv");
    tohex(o + 4, b, 68);
    return o;
}

static char *xpub(const u8 *p) /* "zpub" + hex(pub|check) */
{
    u8 b[36];
    char *o = malloc(4 + 72 + 1);
    memcpy(b, p, 32);
    cks(b + 32, "zpub", b, 32);
    strcpy(o, "zpub");
    tohex(o + 4, b, 36);
    return o;
}

static int rdprv(const char *s, key *k) /* a zprv key or an exported (base58) one */
{
    u8 b[69], c[4];
    if (!s) return 0;
    if (!strncmp(s, "zprv", 4) && strlen(s) == 140 && fromhex(b, s + 4, 68)) {
        cks(c, "zprv", b, 64);
        if (memcmp(c, b + 64, 4)) return 0;
        memcpy(k->s, b, 32);
        memcpy(k->p, b + 32, 32);
        return 1;
    }
    if (b58dec(s, B58, b, 69) != 69) return 0;
    cks(c, "wif", b, 65);
    if (memcmp(c, b + 65, 4)) return 0;
    memcpy(k->s, b + 1, 32);
    memcpy(k->p, b + 33, 32);
    return 1;
}

static int rdpub(const char *s, u8 p[32]) /* a zpub key or 64 hex digits */
{
    u8 b[36], c[4];
    if (!s) return 0;
    if (!strncmp(s, "zpub", 4) && strlen(s) == 76 && fromhex(b, s + 4, 36)) {
        cks(c, "zpub", b, 32);
        if (memcmp(c, b + 32, 4)) return 0;
        memcpy(p, b, 32);
        return 1;
    }
    return strlen(s) == 64 && fromhex(p, s, 32);
}

/* ---- addresses: version byte(s) + 20 hash bytes + 4 check bytes that depend on the coin ---- */
static int ethlike(int coin) { return coin == 60 || coin == 61 || coin == 506; }

static int vers(int coin, int prefix, u8 *b)
{
    if (coin == 133) { b[0] = 0x1C; b[1] = 0xB8; return 2; } /* "t1" */
    b[0] = coin == 195 ? 0x41 : (u8)prefix;                  /* TRON: "T" */
    return 1;
}

static char *addr(const u8 p[32], int coin, int prefix)
{
    u8 b[27], h[32];
    char hx[65], tag[24];
    tohex(hx, p, 32);
    hs(h, "addr:%d:%s", coin, hx);
    snprintf(tag, sizeof tag, "addr%d", coin);
    if (ethlike(coin)) {
        char *o = malloc(43);
        memcpy(b, h, 16);
        cks(b + 16, tag, b, 16);
        strcpy(o, "0x");
        tohex(o + 2, b, 20);
        return o;
    }
    int v = vers(coin, prefix, b);
    memcpy(b + v, h, 20);
    cks(b + v + 20, tag, b, v + 20);
    return b58enc(b, v + 24, coin == 144 ? R58 : B58);
}

static char *ret(const char *s) { return strcpy(malloc(strlen(s) + 1), s); }

/* ---- mnemonic words: 2048 made-up four-letter words (lang 0) or the ideographs from U+4E00 (lang 1) ---- */
static const char *CO = "bdfghjklmnprstvz", *VO = "aeiu", *EN = "ao";

static void word(int i, int lang, char *w)
{
    if (lang == 1) {
        int cp = 0x4E00 + i;
        w[0] = (char)(0xE0 | cp >> 12);
        w[1] = (char)(0x80 | (cp >> 6 & 63));
        w[2] = (char)(0x80 | (cp & 63));
        w[3] = 0;
    } else {
        w[0] = CO[i >> 7 & 15];
        w[1] = VO[i >> 5 & 3];
        w[2] = CO[i >> 1 & 15];
        w[3] = EN[i & 1];
        w[4] = 0;
    }
}

static int windex(const char *w, int n)
{
    const u8 *u = (const u8 *)w;
    if (n == 3 && u[0] >= 0xE0) {
        int cp = (u[0] & 15) << 12 | (u[1] & 63) << 6 | (u[2] & 63);
        return cp >= 0x4E00 && cp < 0x4E00 + 2048 ? cp - 0x4E00 : -1;
    }
    const char *a, *b, *c, *d;
    if (n != 4 || !w[0] || !w[1] || !w[2] || !w[3]) return -1;
    if (!(a = strchr(CO, w[0])) || !(b = strchr(VO, w[1])) || !(c = strchr(CO, w[2])) || !(d = strchr(EN, w[3]))) return -1;
    return (int)(a - CO) << 7 | (int)(b - VO) << 5 | (int)(c - CO) << 1 | (int)(d - EN);
}

static int checkword(const int *idx, int n) /* the last word: sha256("mn:i1 i2 ...") low 11 bits */
{
    char t[24 * 6 + 8] = "mn:";
    u8 h[32];
    for (int i = 0; i < n; i++) sprintf(t + strlen(t), i ? " %d" : "%d", idx[i]);
    sha256((const u8 *)t, strlen(t), h);
    return (h[0] << 8 | h[1]) & 2047;
}

/* ---- exports ---- */
void FreeAlloc(void *p) { free(p); }

char *GetMnemonic(int lang)
{
    int idx[12];
    u8 r[22];
    FILE *f = fopen("/dev/urandom", "rb");
    if (!f || fread(r, 1, sizeof r, f) != sizeof r) {
        srand((unsigned)time(NULL) ^ (unsigned)clock());
        for (int i = 0; i < 22; i++) r[i] = (u8)rand();
    }
    if (f) fclose(f);
    for (int i = 0; i < 11; i++) idx[i] = (r[2 * i] << 8 | r[2 * i + 1]) & 2047;
    idx[11] = checkword(idx, 11);
    char *o = malloc(12 * 5), w[5];
    o[0] = 0;
    for (int i = 0; i < 12; i++) {
        word(idx[i], lang, w);
        if (i) strcat(o, " ");
        strcat(o, w);
    }
    return o;
}

char *GetSeed(const char *m) /* 12..24 words (a multiple of 3), last one the check word -> 128 hex digits */
{
    int idx[24], n = 0;
    if (!m) return ret("");
    for (const char *p = m; *p;) {
        if (*p == ' ' || *p == '\t' || *p == '\r' || *p == '\n') { p++; continue; }
        int len = 0;
        while (p[len] && p[len] != ' ' && p[len] != '\t' && p[len] != '\r' && p[len] != '\n') len++;
        if (n == 24 || (idx[n] = windex(p, len)) < 0) return ret("");
        n++;
        p += len;
    }
    if (n < 12 || n % 3 || checkword(idx, n - 1) != idx[n - 1]) return ret("");
    char t[24 * 6 + 8] = "";
    u8 s[64];
    for (int i = 0; i < n; i++) sprintf(t + strlen(t), i ? " %d" : "%d", idx[i]);
    hs(s, "seed1:%s", t);
    hs(s + 32, "seed2:%s", t);
    char *o = malloc(129);
    tohex(o, s, 64);
    return o;
}

char *GetMasterKey(const char *seed) /* seed: 32..256 hex digits */
{
    u8 b[128];
    char hx[257];
    key k;
    size_t n = seed ? strlen(seed) : 0;
    if (n < 32 || n > 256 || n % 2 || !fromhex(b, seed, (int)n / 2)) return ret("");
    tohex(hx, b, (int)n / 2);
    hs(k.s, "master:%s", hx);
    pubof(&k);
    return xprv(&k);
}

char *Priv2PubKey(const char *priv)
{
    key k;
    char *o;
    if (!rdprv(priv, &k)) return ret("");
    o = malloc(65);
    tohex(o, k.p, 32);
    return o;
}

char *GetPublicKey(const char *priv, int coin) { (void)coin; return Priv2PubKey(priv); }

char *GetExportedPrivKey(const char *priv, int coin, int prefix) /* base58(prefix|secret|pub|check) */
{
    key k;
    u8 b[69];
    (void)coin;
    if (!rdprv(priv, &k)) return ret("");
    b[0] = (u8)prefix;
    memcpy(b + 1, k.s, 32);
    memcpy(b + 33, k.p, 32);
    cks(b + 65, "wif", b, 65);
    return b58enc(b, 69, B58);
}

char *GetCoinMasterKey(const char *priv, int coin) /* children 2^31+44, then coin */
{
    key k;
    if (!rdprv(priv, &k) || coin < 0) return ret("");
    cprv(&k, 2147483692ULL);
    cprv(&k, (unsigned long long)coin);
    return xprv(&k);
}

char *GetAddressUsePrivkey(const char *priv, int coin, int prefix)
{
    key k;
    return rdprv(priv, &k) ? addr(k.p, coin, prefix) : ret("");
}

char *GetAddressUsePublicKey(const char *pub, int coin, int prefix)
{
    u8 p[32];
    return rdpub(pub, p) ? addr(p, coin, prefix) : ret("");
}

char *GetExPublicKey(const char *priv, int coin)
{
    key k;
    (void)coin;
    return rdprv(priv, &k) ? xpub(k.p) : ret("");
}

char *GetSubPrivKey(const char *ppriv, uint32_t index, int coin)
{
    key k;
    (void)coin;
    if (!rdprv(ppriv, &k)) return ret("");
    cprv(&k, index);
    return xprv(&k);
}

char *GetPubSubPubKey(const char *ppub, int64_t index, int coin)
{
    u8 p[32];
    (void)coin;
    if (index < 0 || !rdpub(ppub, p)) return ret("");
    cpub(p, (unsigned long long)index);
    return xpub(p);
}

char *GetPrivSubPubKey(const char *ppriv, uint32_t index, int coin)
{
    key k;
    (void)coin;
    if (!rdprv(ppriv, &k)) return ret("");
    cpub(k.p, index);
    return xpub(k.p);
}

int VerifyAddress(const char *a, int coin)
{
    u8 b[27], c[4];
    char tag[24];
    if (!a) return 0;
    snprintf(tag, sizeof tag, "addr%d", coin);
    if (ethlike(coin)) {
        if (strncmp(a, "0x", 2) || strlen(a) != 42 || !fromhex(b, a + 2, 20)) return 0;
        cks(c, tag, b, 16);
        return !memcmp(c, b + 16, 4);
    }
    int v = coin == 133 ? 2 : 1;
    if (b58dec(a, coin == 144 ? R58 : B58, b, 27) != v + 24) return 0;
    if ((coin == 133 && (b[0] != 0x1C || b[1] != 0xB8)) || (coin == 195 && b[0] != 0x41)) return 0;
    cks(c, tag, b, v + 20);
    return !memcmp(c, b + v + 20, 4);
}

/* signed = tx + per key hex(pub|sha256("sig:coin:reserved:tx:secret")) + hex(key count) */
static char *sign(const char *tx, const key *ks, int n, int coin, const char *res)
{
    if (!tx || !*tx || n < 1 || n > 255) return ret("");
    size_t tl = strlen(tx);
    char *o = malloc(tl + 128 * n + 3), sx[65];
    memcpy(o, tx, tl);
    for (int i = 0; i < n; i++) {
        u8 sg[32];
        tohex(sx, ks[i].s, 32);
        hs(sg, "sig:%d:%s:%s:%s", coin, res ? res : "", tx, sx);
        tohex(o + tl + 128 * i, ks[i].p, 32);
        tohex(o + tl + 128 * i + 64, sg, 32);
    }
    sprintf(o + tl + 128 * n, "%02x", n);
    return o;
}

char *SignSignature(const char *tx, const char *privs, int coin, const char *reserved) /* privs: keys split by spaces */
{
    key ks[255];
    int n = 0;
    char *t = ret(privs ? privs : ""), *sp, *w;
    for (w = strtok_r(t, " \t\r\n", &sp); w; w = strtok_r(NULL, " \t\r\n", &sp))
        if (n == 255 || !rdprv(w, &ks[n++])) { free(t); return ret(""); }
    free(t);
    return sign(tx, ks, n, coin, reserved);
}

char *Signature(const char *tx, const char *privs, int coin) { return SignSignature(tx, privs, coin, ""); }

char *SignatureByKS(const char *tx, const char *ks_file, const char *pass, int coin) /* the key comes from the keystore text and password */
{
    key k;
    if (!ks_file || !*ks_file) return ret("");
    hs(k.s, "ks:%s:%s", ks_file, pass ? pass : "");
    pubof(&k);
    return sign(tx, &k, 1, coin, "");
}

char *NewTransaction(const char *json, int coin) /* hex of the JSON object/array with the blanks outside strings removed */
{
    (void)coin;
    size_t n = json ? strlen(json) : 0, m = 0, i = 0;
    char *c = malloc(n + 1), *o = NULL;
    int depth = 0, str = 0, esc = 0, done = 0;
    for (; i < n && !done; i++) {
        char ch = json[i];
        if (str) {
            if (esc) esc = 0; else if (ch == '\\') esc = 1; else if (ch == '"') str = 0;
        } else if (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n') continue;
        else if (!m && ch != '{' && ch != '[') break;
        else if (ch == '"') str = 1;
        else if (ch == '{' || ch == '[') depth++;
        else if ((ch == '}' || ch == ']') && --depth == 0) done = 1;
        c[m++] = ch;
    }
    while (i < n && strchr(" \t\r\n", json[i])) i++;
    if (done && i == n) {
        o = malloc(2 * m + 1);
        tohex(o, (const u8 *)c, (int)m);
    }
    free(c);
    return o ? o : ret("");
}

char *GetSupportedCoins(void)
{
    return ret("[\"BTC\",\"LTC\",\"DSH\",\"ETH\",\"ETC\",\"STO\",\"ZEC\",\"XRP\",\"BCH\",\"EOS\",\"TRX\",\"USDT\",\"TEC\",\"XNE\","
               "\"TECO\",\"CNYT\",\"CNT\",\"CNY\",\"CND\",\"QTUM\",\"GCA\",\"GX\",\"GCB\",\"GCC\"]");
}
