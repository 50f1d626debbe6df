/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: teaching,
   navigation and the properties of MTS, CLF and results. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "minos.h"

void *NewMTSImageIndex(void *mts, void *image, int index)
{
    Mts *m = AS(mts, KMTS);
    Img *im = img(image);
    if (!m || !im || index < 0 || index >= im->planes) return NULL;
    ShareObject(im);
    return addImage(m, im, index);
}

void *NewMTSImage(void *mts, void *image) { return NewMTSImageIndex(mts, image, 0); }

/* Resamples the image about its centre by the matrix and maps its instances likewise. */
int TransformMTSImage(void *p, TMatrix m)
{
    MImg *mi = AS(p, KIMAGE);
    double det = m.A11 * m.A22 - m.A12 * m.A21, cx, cy, dx, dy;
    Img *s, *d;
    int i, x, y, sx, sy, pl;
    if (!mi || det == 0) return 0;
    s = mi->img;
    cx = (s->w - 1) / 2.0; cy = (s->h - 1) / 2.0;
    d = CreateImageFromPixels(s->w, s->h, s->planes, NULL);
    for (pl = 0; pl < s->planes; pl++)
        for (y = 0; y < s->h; y++)
            for (x = 0; x < s->w; x++) {
                dx = x - cx; dy = y - cy;
                sx = RND(cx + (m.A22 * dx - m.A12 * dy) / det);
                sy = RND(cy + (m.A11 * dy - m.A21 * dx) / det);
                if (sx >= 0 && sy >= 0 && sx < s->w && sy < s->h) PIX(d, pl, x, y) = PIX(s, pl, sx, sy);
            }
    for (i = 0; i < mi->mts->insts.n; i++) {
        Inst *in = mi->mts->insts.v[i];
        if (in->img != mi) continue;
        dx = in->x - cx; dy = in->y - cy;
        mapPoint(m, &dx, &dy);
        in->x = cx + dx; in->y = cy + dy;
    }
    ReleaseObject((void **)&mi->img);
    mi->img = d;
    mi->mts->modified = 1;
    return 1;
}

int RemoveMTSImage(void *p)
{
    MImg *mi = AS(p, KIMAGE);
    if (!mi) return 0;
    mi->mts->modified = 1;
    freeImage(mi);
    return 1;
}

void *NewMTSModelW(void *p, const uint16_t *name, double x, double y, TArea area)
{
    MImg *mi = AS(p, KIMAGE);
    Model *md;
    if (!mi || !name) return NULL;
    md = addModel(mi, name, area);
    mi->mts->last = area;
    addInst(mi, md, x, y);
    return md;
}

int RemoveMTSModel(void *p)
{
    Model *md = AS(p, KMODEL);
    if (!md) return 0;
    md->mts->modified = 1;
    freeModel(md);
    return 1;
}

int RemoveMTSInstance(void *p)
{
    Inst *in = AS(p, KINST);
    if (!in) return 0;
    in->mts->modified = 1;
    freeInst(in);
    return 1;
}

/* Moves the origin to the window's centre; the window and the instances shift with it. */
int TranslateModelOrigin(void *p)
{
    Model *md = AS(p, KMODEL);
    int l, t, r, b, i;
    double cx, cy;
    if (!md) return 0;
    box(md->win, &l, &t, &r, &b);
    cx = RND((l + r) / 2.0); cy = RND((t + b) / 2.0);
    md->win.X0 -= cx; md->win.X1 -= cx; md->win.X2 -= cx;
    md->win.Y0 -= cy; md->win.Y1 -= cy; md->win.Y2 -= cy;
    for (i = 0; i < md->mts->insts.n; i++) {
        Inst *in = md->mts->insts.v[i];
        if (in->model == md) { in->x += cx; in->y += cy; }
    }
    md->mts->modified = 1;
    return 1;
}

void *CreateImageFromInstance(void *p)
{
    Inst *in = AS(p, KINST);
    Img *s, *d;
    int l, t, r, b, x, y, pl, sx, sy;
    if (!in) return NULL;
    s = in->img->img;
    box(in->model->win, &l, &t, &r, &b);
    d = CreateImageFromPixels(r - l, b - t, s->planes, NULL);
    if (!d) return NULL;
    for (pl = 0; pl < s->planes; pl++)
        for (y = 0; y < d->h; y++)
            for (x = 0; x < d->w; x++) {
                sx = RND(in->x) + l + x; sy = RND(in->y) + t + y;
                if (sx >= 0 && sy >= 0 && sx < s->w && sy < s->h) PIX(d, pl, x, y) = PIX(s, pl, sx, sy);
            }
    return d;
}

/* ---- MTS properties ---- */

int SetMTSModified(void *p, int v) { Mts *m = AS(p, KMTS); if (m) m->modified = v; return m != NULL; }
int GetMTSModified(void *p, int *v) { Mts *m = AS(p, KMTS); *v = m ? m->modified : 0; return m != NULL; }
int NumMTSImages(void *p) { Mts *m = AS(p, KMTS); return m ? m->imgs.n : 0; }
int NumMTSModels(void *p) { Mts *m = AS(p, KMTS); return m ? m->models.n : 0; }
int NumMTSInstances(void *p) { Mts *m = AS(p, KMTS); return m ? m->insts.n : 0; }
void *MTSImage(void *p, int i) { Mts *m = AS(p, KMTS); return m ? lget(&m->imgs, i) : NULL; }
void *MTSModel(void *p, int i) { Mts *m = AS(p, KMTS); return m ? lget(&m->models, i) : NULL; }
void *MTSInstance(void *p, int i) { Mts *m = AS(p, KMTS); return m ? lget(&m->insts, i) : NULL; }

int NumMTSClasses(void *p)
{
    Mts *m = AS(p, KMTS);
    int i, j, n = 0;
    for (i = 0; m && i < m->models.n; i++) {
        for (j = 0; j < i && wcmp(((Model *)m->models.v[i])->name, ((Model *)m->models.v[j])->name); j++);
        n += j == i;
    }
    return n;
}

/* The union of the model windows. */
int GetMTSExtent(void *p, int *l, int *t, int *r, int *b)
{
    Mts *m = AS(p, KMTS);
    int i, a, c, d, e;
    *l = *t = *r = *b = 0;
    if (!m || !m->models.n) return 0;
    for (i = 0; i < m->models.n; i++) {
        box(((Model *)m->models.v[i])->win, &a, &c, &d, &e);
        if (!i || a < *l) *l = a;
        if (!i || c < *t) *t = c;
        if (!i || d > *r) *r = d;
        if (!i || e > *b) *b = e;
    }
    return 1;
}

int GetMTSLastFeatureWnd(void *p, TArea *a) { Mts *m = AS(p, KMTS); if (m) *a = m->last; return m != NULL; }

int SetMTSCommentW(void *p, const uint16_t *s)
{
    Mts *m = AS(p, KMTS);
    if (!m) return 0;
    free(m->comment); m->comment = wdup(s); m->modified = 1;
    return 1;
}

const uint16_t *MTSCommentW(void *p) { Mts *m = AS(p, KMTS); return m ? m->comment : NULL; }

int SetMTSCorelParams(void *p, double rad, double thr)
{
    Mts *m = AS(p, KMTS);
    if (!m) return 0;
    m->rad = rad; m->thr = thr; m->modified = 1;
    return 1;
}

int GetMTSCorelParams(void *p, double *rad, double *thr)
{
    Mts *m = AS(p, KMTS);
    if (m) { *rad = m->rad; *thr = m->thr; }
    return m != NULL;
}

int SetMTSGlobalAdvance(void *p, int ga, double x, double y)
{
    Mts *m = AS(p, KMTS);
    if (!m) return 0;
    m->ga = ga; m->gax = x; m->gay = y; m->modified = 1;
    return 1;
}

int GetMTSGlobalAdvance(void *p, int *ga, double *x, double *y)
{
    Mts *m = AS(p, KMTS);
    if (m) { *ga = m->ga; *x = m->gax; *y = m->gay; }
    return m != NULL;
}

/* ---- navigation ---- */

/* The i-th instance (in creation order) on an MTS image or of a model; i < 0 counts them. */
static void *nth(Mts *m, MImg *mi, Model *md, int i, int *n)
{
    int j;
    *n = 0;
    for (j = 0; j < m->insts.n; j++) {
        Inst *in = m->insts.v[j];
        if ((mi && in->img == mi) || (md && in->model == md)) {
            if ((*n)++ == i) return in;
        }
    }
    return NULL;
}

int MTSImageIndex(void *p) { MImg *mi = AS(p, KIMAGE); return mi ? lidx(&mi->mts->imgs, mi) : -1; }
void *GetMTSFromImage(void *p) { MImg *mi = AS(p, KIMAGE); return mi ? mi->mts : NULL; }
void *GetImageFromImage(void *p) { MImg *mi = AS(p, KIMAGE); return mi ? mi->img : NULL; }
int NumMTSImageInstances(void *p) { MImg *mi = AS(p, KIMAGE); int n = 0; if (mi) nth(mi->mts, mi, NULL, -1, &n); return n; }
void *MTSImageInstance(void *p, int i) { MImg *mi = AS(p, KIMAGE); int n; return mi && i >= 0 ? nth(mi->mts, mi, NULL, i, &n) : NULL; }
int MTSModelIndex(void *p) { Model *md = AS(p, KMODEL); return md ? lidx(&md->mts->models, md) : -1; }
void *GetMTSFromModel(void *p) { Model *md = AS(p, KMODEL); return md ? md->mts : NULL; }
void *GetImageFromModel(void *p) { Model *md = AS(p, KMODEL); return md && md->img ? md->img->img : NULL; }
int NumMTSModelInstances(void *p) { Model *md = AS(p, KMODEL); int n = 0; if (md) nth(md->mts, NULL, md, -1, &n); return n; }
void *MTSModelInstance(void *p, int i) { Model *md = AS(p, KMODEL); int n; return md && i >= 0 ? nth(md->mts, NULL, md, i, &n) : NULL; }
int GetFeatureWindow(void *p, TArea *a) { Model *md = AS(p, KMODEL); if (md) *a = md->win; return md != NULL; }

int SetFeatureWindow(void *p, TArea a)
{
    Model *md = AS(p, KMODEL);
    if (!md) return 0;
    md->win = md->mts->last = a; md->mts->modified = 1;
    return 1;
}

const uint16_t *GetModelNameW(void *p) { Model *md = AS(p, KMODEL); return md ? md->name : NULL; }

int SetModelNameW(void *p, const uint16_t *s)
{
    Model *md = AS(p, KMODEL);
    if (!md || !s) return 0;
    free(md->name); md->name = wdup(s); md->mts->modified = 1;
    return 1;
}

int GetModelAdvance(void *p, double *x, double *y)
{
    Model *md = AS(p, KMODEL);
    if (md) { *x = md->ax; *y = md->ay; }
    return md != NULL;
}

int SetModelAdvance(void *p, double x, double y)
{
    Model *md = AS(p, KMODEL);
    if (!md) return 0;
    md->ax = x; md->ay = y; md->mts->modified = 1;
    return 1;
}

int InstanceIndex(void *p) { Inst *in = AS(p, KINST); return in ? lidx(&in->mts->insts, in) : -1; }
void *GetMTSFromInstance(void *p) { Inst *in = AS(p, KINST); return in ? in->mts : NULL; }
void *GetImageFromInstance(void *p) { Inst *in = AS(p, KINST); return in ? in->img : NULL; }
void *GetModelFromInstance(void *p) { Inst *in = AS(p, KINST); return in ? in->model : NULL; }
double InstanceX(void *p) { Inst *in = AS(p, KINST); return in ? in->x : 0; }
double InstanceY(void *p) { Inst *in = AS(p, KINST); return in ? in->y : 0; }

/* ---- CLF properties ---- */

int GetCLFExtent(void *p, int *l, int *t, int *r, int *b)
{
    Clf *c = AS(p, KCLF);
    int i;
    *l = *t = *r = *b = 0;
    if (!c || !c->n) return 0;
    for (i = 0; i < c->n; i++) {
        CModel *m = &c->m[i];
        if (!i || m->l < *l) *l = m->l;
        if (!i || m->t < *t) *t = m->t;
        if (!i || m->l + m->w > *r) *r = m->l + m->w;
        if (!i || m->t + m->h > *b) *b = m->t + m->h;
    }
    return 1;
}

int SetCLFTrigger(void *p, int v) { Clf *c = AS(p, KCLF); if (c) c->trigger = v; return c != NULL; }
int GetCLFTrigger(void *p, int *v) { Clf *c = AS(p, KCLF); if (c) *v = c->trigger; return c != NULL; }
int SetCLFThreshold(void *p, double v) { Clf *c = AS(p, KCLF); if (c) c->thr = v; return c != NULL; }
int GetCLFThreshold(void *p, double *v) { Clf *c = AS(p, KCLF); if (c) *v = c->thr; return c != NULL; }
int SetCLFQualityType(void *p, int v) { Clf *c = AS(p, KCLF); if (c) c->qtype = v; return c != NULL; }
int GetCLFQualityType(void *p, int *v) { Clf *c = AS(p, KCLF); if (c) *v = c->qtype; return c != NULL; }
int GetCLFLCS(void *p, int32_t *v) { Clf *c = AS(p, KCLF); if (c) memcpy(v, c->lcs, sizeof c->lcs); return c != NULL; }

int SetCLFCommentW(void *p, const uint16_t *s)
{
    Clf *c = AS(p, KCLF);
    if (!c) return 0;
    free(c->comment); c->comment = wdup(s);
    return 1;
}

const uint16_t *CLFCommentW(void *p) { Clf *c = AS(p, KCLF); return c ? c->comment : NULL; }
const uint16_t *CLFMTSNameW(void *p) { Clf *c = AS(p, KCLF); return c ? c->mtsname : NULL; }
const uint16_t *CLFCreationDateW(void *p) { Clf *c = AS(p, KCLF); return c ? c->date : NULL; }
int NumCLFModels(void *p) { Clf *c = AS(p, KCLF); return c ? c->n : 0; }

int GetCLFModelDataW(void *p, int i, const uint16_t **name, int *ax, int *ay)
{
    Clf *c = AS(p, KCLF);
    *name = NULL;
    if (!c || i < 0 || i >= c->n) return 0;
    *name = c->m[i].name; *ax = c->m[i].ax; *ay = c->m[i].ay;
    return 1;
}

int SetCLFModelDataW(void *p, int i, const uint16_t *name, int ax, int ay)
{
    Clf *c = AS(p, KCLF);
    if (!c || i < 0 || i >= c->n || !name) return 0;
    free(c->m[i].name);
    c->m[i].name = wdup(name); c->m[i].ax = ax; c->m[i].ay = ay;
    return 1;
}

/* ---- results ---- */

void addHit(Res *r, double q, double x, double y, double dx, double dy, const uint16_t *name, int aid)
{
    Hit h = { q, x, y, dx, dy, wdup(name), aid };
    r->h = realloc(r->h, (r->n + 1) * sizeof *r->h);
    r->h[r->n++] = h;
}

/* A stable insertion sort. */
void sortHits(Hit *h, int n, int (*cmp)(Hit *, Hit *, double, double), double x, double y)
{
    int i, j;
    for (i = 1; i < n; i++) {
        Hit k = h[i];
        for (j = i; j > 0 && cmp(&h[j - 1], &k, x, y) > 0; j--) h[j] = h[j - 1];
        h[j] = k;
    }
}

static int byName(Hit *a, Hit *b, double x, double y) { return wcmp(a->name, b->name); }
int byQuality(Hit *a, Hit *b, double x, double y) { return (b->q > a->q) - (b->q < a->q); }

static int byPosition(Hit *a, Hit *b, double x, double y)
{
    double da = hypot(a->x - x, a->y - y), db = hypot(b->x - x, b->y - y);
    return (da > db) - (da < db);
}

int SearchResultW(void *p, int i, double *q, double *x, double *y, double *dx, double *dy, const uint16_t **name, int *aid)
{
    Res *r = AS(p, KRES);
    *name = NULL;
    if (!r || i < 0 || i >= r->n) return 0;
    *q = r->h[i].q; *x = r->h[i].x; *y = r->h[i].y; *dx = r->h[i].dx; *dy = r->h[i].dy;
    *name = r->h[i].name; *aid = r->h[i].aid;
    return 1;
}

int SearchResultsCount(void *p) { Res *r = AS(p, KRES); return r ? r->n : 0; }

static int sortRes(void *p, int (*cmp)(Hit *, Hit *, double, double), double x, double y)
{
    Res *r = AS(p, KRES);
    if (r) sortHits(r->h, r->n, cmp, x, y);
    return r != NULL;
}

int SortResultsByName(void *p) { return sortRes(p, byName, 0, 0); }
int SortResultsByQuality(void *p) { return sortRes(p, byQuality, 0, 0); }
int SortResultsByPosition(void *p, double x, double y) { return sortRes(p, byPosition, x, y); }

int TruncateResults(void *p, int n)
{
    Res *r = AS(p, KRES);
    if (!r || n < 0) return 0;
    while (r->n > n) free(r->h[--r->n].name);
    return 1;
}
