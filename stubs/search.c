/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: template
   correlation, searching and reading with a CLF, and the training-set checks. */
#include <limits.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "minos.h"

/* Best first, none within radius of a better one, at most max: compacts h, gives the count. */
static int pick(Hit *h, int n, double radius, int max)
{
    int i, j, k = 0;
    sortHits(h, n, byQuality, 0, 0);
    for (i = 0; i < n && k < max; i++) {
        for (j = 0; j < k && hypot(h[j].x - h[i].x, h[j].y - h[i].y) >= radius; j++);
        if (j == k) h[k++] = h[i];
    }
    return k;
}

static Hit *push(Hit *h, int *n, Hit v)
{
    h = realloc(h, (*n + 1) * sizeof *h);
    h[(*n)++] = v;
    return h;
}

static double *planeOf(Img *im, int p)
{
    double *t = malloc((size_t)im->w * im->h * sizeof *t);
    int i;
    for (i = 0; i < im->w * im->h; i++) t[i] = im->pix[(size_t)p * im->w * im->h + i];
    return t;
}

/* The origins in the area's box, clipped to where a window at (l, t) of w x h lies in the image. */
static void origins(TArea a, Img *im, int l, int t, int w, int h, int *x0, int *y0, int *x1, int *y1)
{
    box(a, x0, y0, x1, y1);
    *x0 = *x0 > -l ? *x0 : -l;
    *y0 = *y0 > -t ? *y0 : -t;
    *x1 = *x1 < im->w - l - w + 1 ? *x1 : im->w - l - w + 1;
    *y1 = *y1 < im->h - t - h + 1 ? *y1 : im->h - t - h + 1;
}

int OptCorrelation(void *image, void *tpl, int ip, int tp, int density, TArea a, int sub, double *oc, double *ox, double *oy)
{
    Img *im = img(image), *tm = img(tpl);
    int step = stepOf(density), x0, y0, x1, y1, x, y, bx = 0, by = 0;
    double *t, c, best = -3;
    *oc = *ox = *oy = 0;
    if (!im || !tm || !step || ip < 0 || ip >= im->planes || tp < 0 || tp >= tm->planes) return 0;
    t = planeOf(tm, tp);
    origins(a, im, 0, 0, tm->w, tm->h, &x0, &y0, &x1, &y1);
    for (y = y0; y < y1; y++)
        for (x = x0; x < x1; x++)
            if ((c = corr(t, tm->w, tm->h, im, ip, x, y, step, 1)) > best) { best = c; bx = x; by = y; }
    if (best >= -1) {
        *oc = best; *ox = bx; *oy = by;
        if (sub) {
            *ox += parab(corr(t, tm->w, tm->h, im, ip, bx - 1, by, step, 1), best, corr(t, tm->w, tm->h, im, ip, bx + 1, by, step, 1), -1);
            *oy += parab(corr(t, tm->w, tm->h, im, ip, bx, by - 1, step, 1), best, corr(t, tm->w, tm->h, im, ip, bx, by + 1, step, 1), -1);
        }
    }
    free(t);
    return best >= -1;
}

int OptCorrelations(void *image, void *tpl, int ip, int tp, int density, TArea a, double thr, int radius, int max,
                    TFScan cb, void *priv, void **out)
{
    Img *im = img(image), *tm = img(tpl);
    int step = stepOf(density), x0, y0, x1, y1, x, y, n = 0, i;
    double *t, c;
    Hit *h = NULL;
    Res *r;
    *out = NULL;
    if (!im || !tm || !step || ip < 0 || ip >= im->planes || tp < 0 || tp >= tm->planes) return 0;
    t = planeOf(tm, tp);
    origins(a, im, 0, 0, tm->w, tm->h, &x0, &y0, &x1, &y1);
    for (y = y0; y < y1; y++) {
        for (x = x0; x < x1; x++)
            if ((c = corr(t, tm->w, tm->h, im, ip, x, y, step, 1)) > thr) h = push(h, &n, (Hit){ c, x, y });
        if (cb && !cb(priv, y1 - y - 1)) { free(t); free(h); return 0; }
    }
    n = pick(h, n, radius, max);
    r = newRes();
    for (i = 0; i < n; i++) addHit(r, h[i].q, h[i].x, h[i].y, 0, 0, EMPTY, i);
    free(t); free(h);
    *out = r;
    return 1;
}

/* ---- search and reading with a CLF ---- */

/* A model's quality with its origin at (x, y): -1 where it leaves the image or the trigger skips it. */
static double quality(Clf *c, CModel *m, Img *im, int p, int x, int y, int step)
{
    int i, j, v, lo = 255, hi = 0;
    x += m->l; y += m->t;
    if (x < 0 || y < 0 || x + m->w > im->w || y + m->h > im->h) return -1;
    for (j = 0; c->trigger > 0 && j < m->h; j++)
        for (i = 0; i < m->w; i++) {
            v = PIX(im, p, x + i, y + j);
            lo = v < lo ? v : lo; hi = v > hi ? v : hi;
        }
    if (c->trigger > 0 && hi - lo < c->trigger) return -1;
    return 100 * fmax(corr(m->tpl, m->w, m->h, im, p, x, y, step, c->qtype == 1), 0);
}

/* The best model at origin (x, y), or -1; q gets its quality. */
static int bestAt(Clf *c, Img *im, int p, int x, int y, int step, double *q)
{
    int i, b = -1;
    double v;
    *q = -1;
    for (i = 0; i < c->n; i++) if ((v = quality(c, &c->m[i], im, p, x, y, step)) > *q) { *q = v; b = i; }
    return b;
}

static void setHit(Clf *c, int b, double q, int x, int y, Hit *h)
{
    Hit v = { q, x, y, c->m[b].ax, c->m[b].ay, c->m[b].name, b };
    *h = v;
}

/* The optimum over the area and all models: fills h (name borrowed from the CLF), gives the model or -1. */
static int optimum(Clf *c, Img *im, int p, int step, TArea a, Hit *h)
{
    int x0, y0, x1, y1, x, y, i, b = -1;
    double q;
    memset(h, 0, sizeof *h);
    h->q = -1;
    origins(a, im, 0, 0, 1, 1, &x0, &y0, &x1, &y1);
    for (y = y0; y < y1; y++)
        for (x = x0; x < x1; x++)
            if ((i = bestAt(c, im, p, x, y, step, &q)) >= 0 && q > h->q) { b = i; setHit(c, i, q, x, y, h); }
    return b;
}

/* The first origin, line by line, at or over the threshold, then the optimum within half its model's window. */
static int first(Clf *c, Img *im, int p, int step, TArea a, Hit *h)
{
    int x0, y0, x1, y1, x, y, i, w, hh;
    double q;
    origins(a, im, 0, 0, 1, 1, &x0, &y0, &x1, &y1);
    for (y = y0; y < y1; y++)
        for (x = x0; x < x1; x++)
            if ((i = bestAt(c, im, p, x, y, step, &q)) >= 0 && q >= c->thr) {
                TArea n;
                w = c->m[i].w / 2; hh = c->m[i].h / 2;
                n.X0 = n.X2 = x - w; n.X1 = x + w + 1; n.Y0 = n.Y1 = y - hh; n.Y2 = y + hh + 1;
                return optimum(c, im, p, step, n, h);
            }
    memset(h, 0, sizeof *h);
    return -1;
}

static Clf *searchArgs(void *clf, void *image, int p, int density, Img **im, int *step)
{
    Clf *c = AS(clf, KCLF);
    *im = img(image);
    *step = stepOf(density);
    return c && *im && *step && p >= 0 && p < (*im)->planes ? c : NULL;
}

/* Hands a hit out; one below the threshold as quality 0 and name "". */
static void put(Hit *h, double thr, double *q, double *x, double *y, double *dx, double *dy, const uint16_t **name)
{
    int ok = h->name && h->q >= thr;
    *q = ok ? h->q : 0; *x = ok ? h->x : 0; *y = ok ? h->y : 0;
    *dx = ok ? h->dx : 0; *dy = ok ? h->dy : 0; *name = ok ? h->name : EMPTY;
}

static int searchOne(void *clf, void *image, int p, int density, TArea a, int how,
                     double *q, double *x, double *y, double *dx, double *dy, const uint16_t **name)
{
    Img *im;
    int step, b;
    Hit h = { 0 };
    Clf *c = searchArgs(clf, image, p, density, &im, &step);
    put(&h, 0, q, x, y, dx, dy, name);
    if (!c) return 0;
    b = how == 1 ? first(c, im, p, step, a, &h) : optimum(c, im, p, step, a, &h);
    if (how == 2 && b >= 0) {
        h.x += parab(quality(c, &c->m[b], im, p, h.x - 1, h.y, step), h.q, quality(c, &c->m[b], im, p, h.x + 1, h.y, step), 0);
        h.y += parab(quality(c, &c->m[b], im, p, h.x, h.y - 1, step), h.q, quality(c, &c->m[b], im, p, h.x, h.y + 1, step), 0);
    }
    put(&h, c->thr, q, x, y, dx, dy, name);
    return 1;
}

int SearchOptimumW(void *clf, void *image, int p, int density, TArea a, double *q, double *x, double *y, double *dx, double *dy, const uint16_t **name)
{
    return searchOne(clf, image, p, density, a, 0, q, x, y, dx, dy, name);
}

int SearchFirstW(void *clf, void *image, int p, int density, TArea a, double *q, double *x, double *y, double *dx, double *dy, const uint16_t **name)
{
    return searchOne(clf, image, p, density, a, 1, q, x, y, dx, dy, name);
}

int SubpixelOptimumW(void *clf, void *image, int p, int density, TArea a, double *q, double *x, double *y, double *dx, double *dy, const uint16_t **name)
{
    return searchOne(clf, image, p, density, a, 2, q, x, y, dx, dy, name);
}

int SearchAll(void *clf, void *image, int p, int density, TArea a, int radius, int max, void **out)
{
    Img *im;
    int step, x0, y0, x1, y1, x, y, i, n = 0;
    double q;
    Hit *h = NULL, v;
    Res *r;
    Clf *c = searchArgs(clf, image, p, density, &im, &step);
    *out = NULL;
    if (!c) return 0;
    origins(a, im, 0, 0, 1, 1, &x0, &y0, &x1, &y1);
    for (y = y0; y < y1; y++)
        for (x = x0; x < x1; x++)
            if ((i = bestAt(c, im, p, x, y, step, &q)) >= 0 && q >= c->thr) { setHit(c, i, q, x, y, &v); h = push(h, &n, v); }
    n = pick(h, n, radius, max);
    r = newRes();
    for (i = 0; i < n; i++) addHit(r, h[i].q, h[i].x, h[i].y, h[i].dx, h[i].dy, h[i].name, h[i].aid);
    free(h);
    *out = r;
    return 1;
}

/* The first character, then each next one at the optimum in translatedArea moved by the last advance. */
static Res *readHits(Clf *c, Img *im, int p, int step, TArea a, TArea ta, int max, int byFirst)
{
    Res *r = newRes();
    Hit h;
    int i = byFirst ? first(c, im, p, step, a, &h) : optimum(c, im, p, step, a, &h);
    while (i >= 0 && h.q >= c->thr && r->n < max) {
        TArea n = ta;
        addHit(r, h.q, h.x, h.y, h.dx, h.dy, h.name, i);
        n.X0 += h.x + h.dx; n.X1 += h.x + h.dx; n.X2 += h.x + h.dx;
        n.Y0 += h.y + h.dy; n.Y1 += h.y + h.dy; n.Y2 += h.y + h.dy;
        i = optimum(c, im, p, step, n, &h);
    }
    return r;
}

/* Appends the names of r's hits to tok, at most max characters; gives the length. */
static int names(Res *r, uint16_t *tok, int max)
{
    int i, j, k = 0;
    for (i = 0; i < r->n; i++)
        for (j = 0; r->h[i].name[j] && k < max; j++) tok[k++] = r->h[i].name[j];
    tok[k] = 0;
    return k;
}

static int readToken(void *clf, void *image, int p, int density, TArea a, TArea ta, int max, int byFirst, double *q, double *x,
                     double *y, double *dx, double *dy, const uint16_t **name, int *count, uint16_t *token)
{
    Img *im;
    int step;
    Hit h = { 0 };
    Res *r;
    Clf *c = searchArgs(clf, image, p, density, &im, &step);
    put(&h, 0, q, x, y, dx, dy, name);
    *count = 0;
    token[0] = 0;
    if (!c) return 0;
    r = readHits(c, im, p, step, a, ta, max, byFirst);
    if (r->n) {
        h = r->h[0];
        h.name = c->m[h.aid].name;
        put(&h, c->thr, q, x, y, dx, dy, name);
    }
    *count = r->n;
    names(r, token, max);
    freeRes(r);
    return 1;
}

int ReadTokenW(void *clf, void *image, int p, int density, TArea a, TArea ta, int max, double *q, double *x, double *y,
               double *dx, double *dy, const uint16_t **name, int *count, uint16_t *token)
{
    return readToken(clf, image, p, density, a, ta, max, 0, q, x, y, dx, dy, name, count, token);
}

int ReadTokenFirstW(void *clf, void *image, int p, int density, TArea a, TArea ta, int max, double *q, double *x, double *y,
                    double *dx, double *dy, const uint16_t **name, int *count, uint16_t *token)
{
    return readToken(clf, image, p, density, a, ta, max, 1, q, x, y, dx, dy, name, count, token);
}

int ReadVerifyToken(void *clf, void *image, int p, int density, TArea a, TArea ta, int max, void **out)
{
    Img *im;
    int step;
    Clf *c = searchArgs(clf, image, p, density, &im, &step);
    *out = c ? readHits(c, im, p, step, a, ta, max, 0) : NULL;
    return c != NULL;
}

/* At each character read: every model at or over the threshold there, best first. */
int ReadCharacterList(void *clf, void *image, int p, int density, TArea a, TArea ta, int max, void **out)
{
    Img *im;
    int step, i, j, k;
    double q;
    Hit *h;
    Res *r, *o;
    Clf *c = searchArgs(clf, image, p, density, &im, &step);
    *out = NULL;
    if (!c) return 0;
    r = readHits(c, im, p, step, a, ta, max, 0);
    o = newRes();
    h = malloc((c->n + 1) * sizeof *h);
    for (i = 0; i < r->n; i++) {
        for (j = k = 0; j < c->n; j++)
            if ((q = quality(c, &c->m[j], im, p, r->h[i].x, r->h[i].y, step)) >= c->thr) setHit(c, j, q, r->h[i].x, r->h[i].y, &h[k++]);
        sortHits(h, k, byQuality, 0, 0);
        for (j = 0; j < k; j++) addHit(o, h[j].q, h[j].x, h[j].y, h[j].dx, h[j].dy, h[j].name, i);
    }
    free(h);
    freeRes(r);
    *out = o;
    return 1;
}

int MTSVerifyTokenW(void *p, void *image, int index, TArea a, TArea ta, double thr, uint16_t *token, double *minCor, int *count)
{
    Mts *m = AS(p, KMTS);
    Img *im = img(image);
    Clf *c;
    Res *r;
    int i;
    *minCor = 0; *count = 0; token[0] = 0;
    if (!m || !im || index < 0 || index >= im->planes) return 0;
    c = newClf();
    c->m = mtsModels(m, &c->n);
    c->thr = 100 * thr;
    c->qtype = 1;
    r = readHits(c, im, index, 1, a, ta, 2047, 0);
    for (i = 0; i < r->n; i++) *minCor = i ? fmin(*minCor, r->h[i].q / 100) : r->h[i].q / 100;
    *count = r->n;
    names(r, token, 2047);
    freeRes(r);
    freeClf(c);
    return 1;
}

/* ---- training-set checks ---- */

/* Lists the instances (all, or those on mi or of md) whose best template bears another name or
   whose c with their own is below thr. */
static int check(Mts *m, MImg *mi, Model *md, double thr, int density, TFCheck cb, void *priv, void **out)
{
    int step = stepOf(density), n, i, own, b, left = 0;
    double c;
    CModel *ms;
    Res *r;
    *out = NULL;
    if (!step) return 0;
    for (i = 0; i < m->insts.n; i++) {
        Inst *in = m->insts.v[i];
        left += (!mi || in->img == mi) && (!md || in->model == md);
    }
    ms = mtsModels(m, &n);
    r = newRes();
    for (i = 0; i < m->insts.n; i++) {
        Inst *in = m->insts.v[i];
        if ((mi && in->img != mi) || (md && in->model != md)) continue;
        if (cb && !cb(priv, in->img, in->model, left--)) { freeModels(ms, n); freeRes(r); return 0; }
        for (own = 0; own < n && ms[own].src != in->model; own++);
        if (own == n) continue;
        b = bestFor(ms, n, in, step);
        c = instC(&ms[own], in, step);
        if (wcmp(ms[b].name, in->model->name) || c < thr) addHit(r, 100 * c, in->x, in->y, in->model->ax, in->model->ay, ms[b].name, i);
    }
    freeModels(ms, n);
    *out = r;
    return 1;
}

int MTSConsistencyCheck(void *p, double thr, int density, TFCheck cb, void *priv, void **out)
{
    Mts *m = AS(p, KMTS);
    *out = NULL;
    return m && check(m, NULL, NULL, thr, density, cb, priv, out);
}

int MTSImageCheck(void *p, double thr, int density, TFCheck cb, void *priv, void **out)
{
    MImg *mi = AS(p, KIMAGE);
    *out = NULL;
    return mi && check(mi->mts, mi, NULL, thr, density, cb, priv, out);
}

int MTSModelCheck(void *p, double thr, int density, TFCheck cb, void *priv, void **out)
{
    Model *md = AS(p, KMODEL);
    *out = NULL;
    return md && check(md->mts, NULL, md, thr, density, cb, priv, out);
}

/* Occurrences of the model in the image not yet taught: maxima of its c, expRadius apart, with no
   instance of the model within expRadius. */
int MTSModelImageCheck(void *pm, void *pi, double thr, int density, TFCheck cb, void *priv, void **out)
{
    Model *md = AS(pm, KMODEL);
    MImg *mi = AS(pi, KIMAGE);
    int step = stepOf(density), n, k = 0, i, j, x, y, x0, y0, x1, y1;
    double c, rad;
    CModel *ms, *t;
    Hit *h = NULL;
    Res *r;
    TArea all = { 0, 0, 0, 0, 0, 0 };
    *out = NULL;
    if (!md || !mi || md->mts != mi->mts || !step) return 0;
    rad = md->mts->rad;
    ms = mtsModels(md->mts, &n);
    for (t = ms; t < ms + n && t->src != md; t++);
    if (t == ms + n) { freeModels(ms, n); return 0; }
    all.X1 = mi->img->w; all.Y2 = mi->img->h;
    origins(all, mi->img, t->l, t->t, t->w, t->h, &x0, &y0, &x1, &y1);
    for (y = y0; y < y1; y++) {
        if (cb && !cb(priv, mi, md, y1 - y)) { freeModels(ms, n); free(h); return 0; }
        for (x = x0; x < x1; x++)
            if ((c = corr(t->tpl, t->w, t->h, mi->img, mi->plane, x + t->l, y + t->t, step, 1)) >= thr) h = push(h, &k, (Hit){ c, x, y });
    }
    k = pick(h, k, rad, INT_MAX);
    r = newRes();
    for (i = 0; i < k; i++) {
        for (j = 0; j < md->mts->insts.n; j++) {
            Inst *in = md->mts->insts.v[j];
            if (in->model == md && in->img == mi && hypot(in->x - h[i].x, in->y - h[i].y) <= rad) break;
        }
        if (j == md->mts->insts.n) addHit(r, 100 * h[i].q, h[i].x, h[i].y, md->ax, md->ay, md->name, r->n);
    }
    freeModels(ms, n);
    free(h);
    *out = r;
    return 1;
}
