/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: a file and
   memory format of the stand-in's own for CLF and MTS. Version 1 lacks the comment. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "minos.h"

typedef struct { uint8_t *p; size_t n, at; int bad; } Buf;

static void put(Buf *b, const void *v, size_t n)
{
    b->p = realloc(b->p, b->n + n);
    memcpy(b->p + b->n, v, n);
    b->n += n;
}

static void get(Buf *b, void *v, size_t n)
{
    if (b->bad || n > b->n - b->at) { b->bad = 1; memset(v, 0, n); return; }
    memcpy(v, b->p + b->at, n);
    b->at += n;
}

static void putI(Buf *b, int32_t v) { put(b, &v, 4); }
static void putD(Buf *b, double v) { put(b, &v, 8); }
static void putS(Buf *b, const uint16_t *s) { putI(b, wlen(s)); put(b, s, wlen(s) * 2); }
static int32_t getI(Buf *b) { int32_t v; get(b, &v, 4); return v; }
static double getD(Buf *b) { double v; get(b, &v, 8); return v; }

/* A count read from the buffer, 0 and bad when it can't be that many items of size bytes. */
static int getN(Buf *b, size_t size)
{
    int32_t n = getI(b);
    if (n < 0 || (size_t)n > (b->n - b->at) / size) { b->bad = 1; return 0; }
    return n;
}

static uint16_t *getS(Buf *b)
{
    int n = getN(b, 2);
    uint16_t *s = calloc(n + 1, 2);
    get(b, s, n * 2);
    return s;
}

static void head(Buf *b, const char *magic, int version) { put(b, magic, 4); putI(b, version); }

/* The version after the magic, 0 when it is not there. */
static int version(Buf *b, const char *magic)
{
    char m[4];
    int v;
    get(b, m, 4);
    v = getI(b);
    return !b->bad && !memcmp(m, magic, 4) && (v == 1 || v == 2) ? v : 0;
}

static void writeClf(Clf *c, Buf *b)
{
    int i;
    head(b, "CLF", 2);
    putI(b, c->trigger); putI(b, c->qtype); putD(b, c->thr);
    putS(b, c->comment); putS(b, c->mtsname); putS(b, c->date);
    put(b, c->lcs, sizeof c->lcs);
    putI(b, c->n);
    for (i = 0; i < c->n; i++) {
        CModel *m = &c->m[i];
        putS(b, m->name); putI(b, m->ax); putI(b, m->ay); put(b, &m->win, sizeof m->win);
        putI(b, m->l); putI(b, m->t); putI(b, m->w); putI(b, m->h);
        put(b, m->tpl, (size_t)m->w * m->h * sizeof *m->tpl);
    }
}

static Clf *readClf(Buf *b)
{
    int v = version(b, "CLF"), i;
    Clf *c;
    if (!v) return NULL;
    c = newClf();
    c->version = v;
    c->trigger = getI(b); c->qtype = getI(b); c->thr = getD(b);
    if (v > 1) { free(c->comment); c->comment = getS(b); }
    free(c->mtsname); c->mtsname = getS(b);
    free(c->date); c->date = getS(b);
    get(b, c->lcs, sizeof c->lcs);
    c->n = getN(b, 1);
    c->m = calloc(c->n + 1, sizeof *c->m);
    for (i = 0; i < c->n; i++) {
        CModel *m = &c->m[i];
        m->name = getS(b); m->ax = getI(b); m->ay = getI(b); get(b, &m->win, sizeof m->win);
        m->l = getI(b); m->t = getI(b); m->w = getN(b, 1); m->h = getN(b, 1);
        if ((size_t)m->w * m->h > (b->n - b->at) / sizeof *m->tpl) b->bad = 1;
        m->tpl = calloc(b->bad ? 1 : (size_t)m->w * m->h, sizeof *m->tpl);
        if (!b->bad) get(b, m->tpl, (size_t)m->w * m->h * sizeof *m->tpl);
    }
    if (b->bad) { freeClf(c); c = NULL; }
    return c;
}

static void writeMts(Mts *m, Buf *b)
{
    int i;
    head(b, "MTS", 2);
    putD(b, m->rad); putD(b, m->thr); putI(b, m->ga); putD(b, m->gax); putD(b, m->gay);
    put(b, &m->last, sizeof m->last);
    putS(b, m->comment);
    putI(b, m->imgs.n);
    for (i = 0; i < m->imgs.n; i++) {
        MImg *mi = m->imgs.v[i];
        putI(b, mi->img->w); putI(b, mi->img->h); putI(b, mi->img->planes); putI(b, mi->plane);
        put(b, mi->img->pix, (size_t)mi->img->w * mi->img->h * mi->img->planes);
    }
    putI(b, m->models.n);
    for (i = 0; i < m->models.n; i++) {
        Model *md = m->models.v[i];
        putS(b, md->name); put(b, &md->win, sizeof md->win); putD(b, md->ax); putD(b, md->ay);
        putI(b, md->img ? lidx(&m->imgs, md->img) : -1);
    }
    putI(b, m->insts.n);
    for (i = 0; i < m->insts.n; i++) {
        Inst *in = m->insts.v[i];
        putI(b, lidx(&m->models, in->model)); putI(b, lidx(&m->imgs, in->img)); putD(b, in->x); putD(b, in->y);
    }
}

static Mts *readMts(Buf *b)
{
    int v = version(b, "MTS"), i, n, w, h, pl, k;
    Mts *m;
    if (!v) return NULL;
    m = newMts(0, 0);
    m->rad = getD(b); m->thr = getD(b); m->ga = getI(b); m->gax = getD(b); m->gay = getD(b);
    get(b, &m->last, sizeof m->last);
    if (v > 1) { free(m->comment); m->comment = getS(b); }
    n = getN(b, 16);
    for (i = 0; i < n && !b->bad; i++) {
        Img *im;
        w = getI(b); h = getI(b); pl = getI(b); k = getI(b);
        if (w <= 0 || h <= 0 || pl <= 0 || k < 0 || k >= pl || (size_t)w * h * pl > b->n - b->at) { b->bad = 1; break; }
        im = CreateImageFromPixels(w, h, pl, b->p + b->at);
        b->at += (size_t)w * h * pl;
        addImage(m, im, k);
    }
    n = getN(b, 76);
    for (i = 0; i < n && !b->bad; i++) {
        uint16_t *name = getS(b);
        TArea a;
        Model *md;
        get(b, &a, sizeof a);
        md = calloc(1, sizeof *md);
        md->kind = KMODEL; md->mts = m; md->name = name; md->win = a;
        md->ax = getD(b); md->ay = getD(b); md->img = lget(&m->imgs, getI(b));
        ladd(&m->models, md); reg(md);
    }
    n = getN(b, 24);
    for (i = 0; i < n && !b->bad; i++) {
        Model *md = lget(&m->models, getI(b));
        MImg *mi = lget(&m->imgs, getI(b));
        double x = getD(b), y = getD(b);
        if (!md || !mi) { b->bad = 1; break; }
        addInst(mi, md, x, y);
    }
    if (b->bad) { freeMts(m); return NULL; }
    m->modified = 0;
    return m;
}

static char *utf8(const uint16_t *s)
{
    int n = wlen(s), i, k = 0;
    unsigned c;
    char *d = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) d[k++] = c;
        else if (c < 0x800) d[k++] = 0xC0 | c >> 6, d[k++] = 0x80 | (c & 63);
        else if (c < 0x10000) d[k++] = 0xE0 | c >> 12, d[k++] = 0x80 | (c >> 6 & 63), d[k++] = 0x80 | (c & 63);
        else d[k++] = 0xF0 | c >> 18, d[k++] = 0x80 | (c >> 12 & 63), d[k++] = 0x80 | (c >> 6 & 63), d[k++] = 0x80 | (c & 63);
    }
    d[k] = 0;
    return d;
}

static int toFile(Buf *b, const uint16_t *name)
{
    char *f = utf8(name);
    FILE *fp = fopen(f, "wb");
    int ok = fp && fwrite(b->p, 1, b->n, fp) == b->n;
    if (fp && fclose(fp)) ok = 0;
    free(f); free(b->p);
    return ok;
}

static int fromFile(const uint16_t *name, Buf *b)
{
    char *f = utf8(name);
    FILE *fp = fopen(f, "rb");
    long n;
    free(f);
    memset(b, 0, sizeof *b);
    if (!fp) return 0;
    fseek(fp, 0, SEEK_END); n = ftell(fp); rewind(fp);
    b->p = malloc(n + 1);
    b->n = fread(b->p, 1, n, fp);
    fclose(fp);
    return 1;
}

/* The serialised CLF or MTS, its size, or 0 for another kind. */
static size_t save(void *p, Buf *b)
{
    memset(b, 0, sizeof *b);
    if (kindof(p) == KCLF) writeClf(p, b);
    else if (kindof(p) == KMTS) writeMts(p, b);
    return b->n;
}

static int toMemory(void *p, void *mem, size_t cap)
{
    Buf b;
    size_t n = save(p, &b);
    int ok = n && mem && cap >= n;
    if (ok) memcpy(mem, b.p, n);
    if (ok && kindof(p) == KMTS) ((Mts *)p)->modified = 0;
    free(b.p);
    return ok;
}

static int writeFile(void *p, const uint16_t *name)
{
    Buf b;
    int ok = save(p, &b) && name && toFile(&b, name);
    if (ok && kindof(p) == KMTS) ((Mts *)p)->modified = 0;
    return ok;
}

intptr_t GetCLFSize(void *p) { Buf b; size_t n = kindof(p) == KCLF ? save(p, &b) : 0; if (n) free(b.p); return n; }
intptr_t GetMTSSize(void *p) { Buf b; size_t n = kindof(p) == KMTS ? save(p, &b) : 0; if (n) free(b.p); return n; }
int CLFToMemory(void *p, void *mem, intptr_t cap) { return kindof(p) == KCLF && toMemory(p, mem, cap); }
int MTSToMemory(void *p, void *mem, intptr_t cap) { return kindof(p) == KMTS && toMemory(p, mem, cap); }
int WriteCLFFileW(void *p, const uint16_t *name) { return kindof(p) == KCLF && writeFile(p, name); }
int WriteMTSFileW(void *p, const uint16_t *name) { return kindof(p) == KMTS && writeFile(p, name); }

static void *readAs(Buf *b, int kind) { return kind == KCLF ? (void *)readClf(b) : (void *)readMts(b); }

static int fromMemory(void *mem, intptr_t cap, void **out, int kind)
{
    Buf b = { mem, cap > 0 ? cap : 0 };
    *out = mem ? readAs(&b, kind) : NULL;
    return *out != NULL;
}

static int load(const uint16_t *name, void **out, int kind)
{
    Buf b;
    *out = name && fromFile(name, &b) ? readAs(&b, kind) : NULL;
    if (name) free(b.p);
    return *out != NULL;
}

int MemoryToCLF(void *mem, intptr_t cap, void **out) { return fromMemory(mem, cap, out, KCLF); }
int MemoryToMTS(void *mem, intptr_t cap, void **out) { return fromMemory(mem, cap, out, KMTS); }
int LoadCLFFileW(const uint16_t *name, void **out) { return load(name, out, KCLF); }
int LoadMTSFileW(const uint16_t *name, void **out) { return load(name, out, KMTS); }

/* A copy of a CLF or an MTS, through the format. */
static void *copy(void *p, int kind)
{
    Buf b;
    void *o;
    save(p, &b);
    o = readAs(&b, kind);
    free(b.p);
    return o;
}

Clf *copyClf(Clf *c) { return copy(c, KCLF); }
Mts *copyMts(Mts *m) { return copy(m, KMTS); }
