/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: correlation,
   templates, teaching by correlation, learning and transforms. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "minos.h"

/* The grid step for a density of 1..1000, 0 for any other value. */
int stepOf(int density) { return density < 1 || density > 1000 ? 0 : 1000 / density; }

/* c of template t (w x h) with plane p of im at top-left (x0, y0), means removed when mean is
   set; -2 where the window leaves the image. */
double corr(const double *t, int w, int h, Img *im, int p, int x0, int y0, int step, int mean)
{
    double n = 0, st = 0, si = 0, stt = 0, sii = 0, sti = 0, a, b;
    int i, j;
    if (x0 < 0 || y0 < 0 || x0 + w > im->w || y0 + h > im->h) return -2;
    for (j = 0; j < h; j += step)
        for (i = 0; i < w; i += step) {
            a = t[j * w + i]; b = PIX(im, p, x0 + i, y0 + j);
            n++; st += a; si += b; stt += a * a; sii += b * b; sti += a * b;
        }
    if (mean) { sti -= st * si / n; stt -= st * st / n; sii -= si * si / n; }
    return stt <= 1e-9 || sii <= 1e-9 ? 0 : fmax(-1, fmin(1, sti / sqrt(stt * sii)));
}

/* The offset of the parabola's top through (-1, a), (0, b), (1, c); 0 where a or c is below lo. */
double parab(double a, double b, double c, double lo)
{
    double d = a - 2 * b + c;
    return a < lo || c < lo || d >= 0 ? 0 : (a - c) / (2 * d);
}

/* The mean of the model's instance patches, or NULL without instances. */
static double *meanPatch(Mts *m, Model *md, int l, int t, int w, int h)
{
    double *tp = calloc((size_t)w * h, sizeof *tp);
    int i, x, y, sx, sy, n = 0;
    for (i = 0; i < m->insts.n; i++) {
        Inst *in = m->insts.v[i];
        if (in->model != md) continue;
        n++;
        for (y = 0; y < h; y++)
            for (x = 0; x < w; x++) {
                sx = RND(in->x) + l + x; sy = RND(in->y) + t + y;
                if (sx >= 0 && sy >= 0 && sx < in->img->img->w && sy < in->img->img->h)
                    tp[y * w + x] += PIX(in->img->img, in->img->plane, sx, sy);
            }
    }
    for (i = 0; n && i < w * h; i++) tp[i] /= n;
    if (!n) { free(tp); tp = NULL; }
    return tp;
}

/* The templates of the MTS models that have instances. */
CModel *mtsModels(Mts *m, int *n)
{
    CModel *ms = calloc(m->models.n + 1, sizeof *ms);
    int i, l, t, r, b;
    double *tp;
    *n = 0;
    for (i = 0; i < m->models.n; i++) {
        Model *md = m->models.v[i];
        box(md->win, &l, &t, &r, &b);
        if (r <= l || b <= t || !(tp = meanPatch(m, md, l, t, r - l, b - t))) continue;
        ms[*n].name = wdup(md->name); ms[*n].win = md->win; ms[*n].tpl = tp; ms[*n].src = md;
        ms[*n].ax = RND(m->ga ? m->gax : md->ax); ms[*n].ay = RND(m->ga ? m->gay : md->ay);
        ms[*n].l = l; ms[*n].t = t; ms[*n].w = r - l; ms[*n].h = b - t;
        (*n)++;
    }
    return ms;
}

void freeModels(CModel *ms, int n)
{
    int i;
    for (i = 0; i < n; i++) { free(ms[i].name); free(ms[i].tpl); }
    free(ms);
}

/* c of a template at an instance's place. */
double instC(CModel *c, Inst *in, int step)
{
    return corr(c->tpl, c->w, c->h, in->img->img, in->img->plane, RND(in->x) + c->l, RND(in->y) + c->t, step, 1);
}

/* The template that fits the instance best, or -1. */
int bestFor(CModel *ms, int n, Inst *in, int step)
{
    int i, b = -1;
    double c, best = -3;
    for (i = 0; i < n; i++) if ((c = instC(&ms[i], in, step)) > best) { best = c; b = i; }
    return b;
}

int NewMTSInstanceW(void *p, const uint16_t *name, int force, double *x, double *y, void **out)
{
    MImg *mi = AS(p, KIMAGE);
    Model *bm = NULL;
    CModel *ms;
    int n, i, dx, dy, r, bx = 0, by = 0;
    double c, best = -3;
    *out = NULL;
    if (!mi || !name) return 0;
    ms = mtsModels(mi->mts, &n);
    r = (int)mi->mts->rad;
    for (i = 0; i < n; i++) {
        if (wcmp(ms[i].name, name)) continue;
        for (dy = -r; dy <= r; dy++)
            for (dx = -r; dx <= r; dx++) {
                if (dx * dx + dy * dy > mi->mts->rad * mi->mts->rad) continue;
                c = corr(ms[i].tpl, ms[i].w, ms[i].h, mi->img, mi->plane, RND(*x) + dx + ms[i].l, RND(*y) + dy + ms[i].t, 1, 1);
                if (c > best) { best = c; bm = ms[i].src; bx = RND(*x) + dx; by = RND(*y) + dy; }
            }
    }
    freeModels(ms, n);
    for (i = 0; !bm && i < mi->mts->models.n; i++)
        if (!wcmp(((Model *)mi->mts->models.v[i])->name, name)) bm = mi->mts->models.v[i];
    if (!bm || (best < mi->mts->thr && !force)) return 0;
    if (best >= mi->mts->thr) { *x = bx; *y = by; }
    *out = addInst(mi, bm, *x, *y);
    return 1;
}

/* ---- learning and transforms ---- */

int LearnCLFFromMTSW(void *p, const uint16_t *name, TLCS lcs, void **out)
{
    Mts *m = AS(p, KMTS);
    Clf *c;
    int i, b, correct = 0;
    time_t now = time(NULL);
    char d[32];
    *out = NULL;
    if (!m || !m->insts.n) return 0;
    c = newClf();
    c->m = mtsModels(m, &c->n);
    c->thr = 100 * m->thr;
    memcpy(c->lcs, lcs.p, sizeof c->lcs);
    free(c->mtsname); c->mtsname = wdup(name);
    strftime(d, sizeof d, "%Y-%m-%d %H:%M:%S", localtime(&now));
    for (i = 0; d[i]; i++) c->date = realloc(c->date, (i + 2) * 2), c->date[i] = d[i], c->date[i + 1] = 0;
    for (i = 0; i < m->insts.n; i++) {
        Inst *in = m->insts.v[i];
        b = bestFor(c->m, c->n, in, 1);
        correct += b >= 0 && !wcmp(c->m[b].name, in->model->name);
        if (lcs.show && !lcs.show(lcs.priv, in, m->insts.n, correct, i + 1)) { freeClf(c); return 0; }
    }
    *out = c;
    return 1;
}

int CLFSetGlobalAdvance(void *p, int dx, int dy, void **out)
{
    Clf *c = AS(p, KCLF), *o;
    int i;
    *out = NULL;
    if (!c) return 0;
    o = copyClf(c);
    for (i = 0; i < o->n; i++) { o->m[i].ax = dx; o->m[i].ay = dy; }
    *out = o;
    return 1;
}

int CLFTransform(void *p, TMatrix m, void **out)
{
    Clf *c = AS(p, KCLF), *o;
    double det = m.A11 * m.A22 - m.A12 * m.A21, qx, qy;
    int i, x, y, sx, sy, r, b;
    *out = NULL;
    if (!c || det == 0) return 0;
    o = copyClf(c);
    for (i = 0; i < o->n; i++) {
        CModel *s = &c->m[i], *d = &o->m[i];
        double ax = s->ax, ay = s->ay;
        d->win = mapArea(s->win, m);
        box(d->win, &d->l, &d->t, &r, &b);
        d->w = r - d->l; d->h = b - d->t;
        mapPoint(m, &ax, &ay);
        d->ax = RND(ax); d->ay = RND(ay);
        free(d->tpl);
        d->tpl = calloc((size_t)d->w * d->h, sizeof *d->tpl);
        for (y = 0; y < d->h; y++)
            for (x = 0; x < d->w; x++) {
                qx = d->l + x + 0.5; qy = d->t + y + 0.5;
                sx = (int)floor((m.A22 * qx - m.A12 * qy) / det) - s->l;
                sy = (int)floor((m.A11 * qy - m.A21 * qx) / det) - s->t;
                if (sx >= 0 && sy >= 0 && sx < s->w && sy < s->h) d->tpl[y * d->w + x] = s->tpl[sy * s->w + sx];
            }
    }
    *out = o;
    return 1;
}

int MTSTransform(void *p, TMatrix m, void **out)
{
    Mts *s = AS(p, KMTS), *o;
    int i;
    *out = NULL;
    if (!s || m.A11 * m.A22 - m.A12 * m.A21 == 0) return 0;
    o = copyMts(s);
    for (i = 0; i < o->imgs.n; i++) TransformMTSImage(o->imgs.v[i], m);
    for (i = 0; i < o->models.n; i++) {
        Model *md = o->models.v[i];
        md->win = mapArea(md->win, m);
        mapPoint(m, &md->ax, &md->ay);
    }
    *out = o;
    return 1;
}
