/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: the objects,
   their counting and kind checks, teaching, navigation, properties, results. */
#include <math.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include "minos.h"

const uint16_t EMPTY[1];
/* The live objects; a finalizer thread may release one while another thread calls in. */
static void **live;
static int nlive;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

void reg(void *p)
{
    pthread_mutex_lock(&lock);
    live = realloc(live, (nlive + 1) * sizeof *live);
    live[nlive++] = p;
    pthread_mutex_unlock(&lock);
}

static void unreg(void *p)
{
    int i;
    pthread_mutex_lock(&lock);
    for (i = 0; i < nlive && live[i] != p; i++);
    if (i < nlive) live[i] = live[--nlive];
    pthread_mutex_unlock(&lock);
}

int kindof(void *p)
{
    int i, k = 0;
    pthread_mutex_lock(&lock);
    for (i = 0; p && i < nlive; i++) if (live[i] == p) k = *(int *)p;
    pthread_mutex_unlock(&lock);
    return k;
}

Img *img(void *p) { return p && ImageWidth(p) ? p : NULL; }

int wlen(const uint16_t *s) { int n = 0; while (s && s[n]) n++; return n; }

uint16_t *wdup(const uint16_t *s)
{
    int n = wlen(s);
    uint16_t *d = malloc((n + 1) * 2);
    if (n) memcpy(d, s, n * 2);
    d[n] = 0;
    return d;
}

int wcmp(const uint16_t *a, const uint16_t *b)
{
    while (*a && *a == *b) a++, b++;
    return (int)*a - (int)*b;
}

void ladd(List *l, void *p) { l->v = realloc(l->v, (l->n + 1) * sizeof *l->v); l->v[l->n++] = p; }

int lidx(List *l, void *p)
{
    int i;
    for (i = 0; i < l->n; i++) if (l->v[i] == p) return i;
    return -1;
}

void *lget(List *l, int i) { return i >= 0 && i < l->n ? l->v[i] : NULL; }

static void ldel(List *l, void *p)
{
    int i = lidx(l, p);
    if (i >= 0) { l->n--; memmove(l->v + i, l->v + i + 1, (l->n - i) * sizeof *l->v); }
}

/* The bounding box of the parallelogram P0, P1, P2, as [l, r) x [t, b). */
void box(TArea a, int *l, int *t, int *r, int *b)
{
    double x[4] = { a.X0, a.X1, a.X2, a.X1 + a.X2 - a.X0 }, y[4] = { a.Y0, a.Y1, a.Y2, a.Y1 + a.Y2 - a.Y0 };
    double x0 = x[0], x1 = x[0], y0 = y[0], y1 = y[0];
    int i;
    for (i = 1; i < 4; i++) {
        x0 = fmin(x0, x[i]); x1 = fmax(x1, x[i]); y0 = fmin(y0, y[i]); y1 = fmax(y1, y[i]);
    }
    *l = (int)floor(x0); *t = (int)floor(y0); *r = (int)ceil(x1); *b = (int)ceil(y1);
}

void mapPoint(TMatrix m, double *x, double *y)
{
    double u = *x, v = *y;
    *x = m.A11 * u + m.A12 * v;
    *y = m.A21 * u + m.A22 * v;
}

TArea mapArea(TArea a, TMatrix m)
{
    mapPoint(m, &a.X0, &a.Y0); mapPoint(m, &a.X1, &a.Y1); mapPoint(m, &a.X2, &a.Y2);
    return a;
}

/* ---- MTS and its parts ---- */

Mts *newMts(double rad, double thr)
{
    Mts *m = calloc(1, sizeof *m);
    m->kind = KMTS; m->refs = 1; m->rad = rad; m->thr = thr; m->comment = wdup(EMPTY);
    reg(m);
    return m;
}

void freeInst(Inst *i) { ldel(&i->mts->insts, i); unreg(i); free(i); }

void freeModel(Model *md)
{
    int i;
    for (i = md->mts->insts.n - 1; i >= 0; i--)
        if (((Inst *)md->mts->insts.v[i])->model == md) freeInst(md->mts->insts.v[i]);
    ldel(&md->mts->models, md); unreg(md); free(md->name); free(md);
}

void freeImage(MImg *im)
{
    int i;
    for (i = im->mts->insts.n - 1; i >= 0; i--)
        if (((Inst *)im->mts->insts.v[i])->img == im) freeInst(im->mts->insts.v[i]);
    for (i = 0; i < im->mts->models.n; i++)
        if (((Model *)im->mts->models.v[i])->img == im) ((Model *)im->mts->models.v[i])->img = NULL;
    ldel(&im->mts->imgs, im); unreg(im); ReleaseObject((void **)&im->img); free(im);
}

void freeMts(Mts *m)
{
    while (m->models.n) freeModel(m->models.v[0]);
    while (m->imgs.n) freeImage(m->imgs.v[0]);
    free(m->imgs.v); free(m->models.v); free(m->insts.v); free(m->comment); unreg(m); free(m);
}

MImg *addImage(Mts *m, Img *im, int plane)
{
    MImg *i = calloc(1, sizeof *i);
    i->kind = KIMAGE; i->mts = m; i->img = im; i->plane = plane;
    ladd(&m->imgs, i); reg(i); m->modified = 1;
    return i;
}

Model *addModel(MImg *im, const uint16_t *name, TArea win)
{
    Model *md = calloc(1, sizeof *md);
    int l, t, r, b;
    box(win, &l, &t, &r, &b);
    md->kind = KMODEL; md->mts = im->mts; md->img = im; md->name = wdup(name); md->win = win; md->ax = r - l;
    ladd(&im->mts->models, md); reg(md); im->mts->modified = 1;
    return md;
}

Inst *addInst(MImg *im, Model *md, double x, double y)
{
    Inst *i = calloc(1, sizeof *i);
    i->kind = KINST; i->mts = im->mts; i->img = im; i->model = md; i->x = x; i->y = y;
    ladd(&im->mts->insts, i); reg(i); im->mts->modified = 1;
    return i;
}

void *CreateMTS(double expRadius, double corThresh) { return newMts(expRadius, corThresh); }

/* ---- counting and kind checks ---- */

Clf *newClf(void)
{
    Clf *c = calloc(1, sizeof *c);
    c->kind = KCLF; c->refs = 1; c->version = 2;
    c->comment = wdup(EMPTY); c->mtsname = wdup(EMPTY); c->date = wdup(EMPTY);
    reg(c);
    return c;
}

void freeClf(Clf *c)
{
    freeModels(c->m, c->n);
    free(c->comment); free(c->mtsname); free(c->date); unreg(c); free(c);
}

Res *newRes(void)
{
    Res *r = calloc(1, sizeof *r);
    r->kind = KRES; r->refs = 1;
    reg(r);
    return r;
}

void freeRes(Res *r)
{
    int i;
    for (i = 0; i < r->n; i++) free(r->h[i].name);
    free(r->h); unreg(r); free(r);
}

static int share(void *p, int kind)
{
    int *o = AS(p, kind);
    if (!o) return 0;
    o[1]++;
    return 1;
}

static int release(void **p, int kind)
{
    int *o = p ? AS(*p, kind) : NULL;
    if (!o) return 0;
    if (--o[1] == 0) {
        if (kind == KMTS) freeMts((Mts *)o);
        else if (kind == KCLF) freeClf((Clf *)o);
        else freeRes((Res *)o);
    }
    *p = NULL;
    return 1;
}

int ShareMts(void *p) { return share(p, KMTS); }
int ReleaseMts(void **p) { return release(p, KMTS); }
int ShareClf(void *p) { return share(p, KCLF); }
int ReleaseClf(void **p) { return release(p, KCLF); }
int ShareResults(void *p) { return share(p, KRES); }
int ReleaseResults(void **p) { return release(p, KRES); }
int IsMTS(void *p) { return kindof(p) == KMTS; }
int IsMTSImage(void *p) { return kindof(p) == KIMAGE; }
int IsMTSModel(void *p) { return kindof(p) == KMODEL; }
int IsMTSInstance(void *p) { return kindof(p) == KINST; }
int IsCLF(void *p) { return kindof(p) == KCLF; }
int IsOldCLF(void *p) { Clf *c = AS(p, KCLF); return c && c->version == 1; }
int IsResults(void *p) { return kindof(p) == KRES; }
