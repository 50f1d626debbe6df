/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: the types
   that its parts share. What each export computes is the project's own
   description of the stand-ins, not the vendor's algorithm. */
#include <stdint.h>
#include "image.h"

typedef struct { double X0, Y0, X1, Y1, X2, Y2; } TArea;
typedef struct { double A11, A12, A21, A22; } TMatrix;
typedef struct { int32_t p[98]; void *priv; int (*show)(void *, void *, int, int, int); } TLCS;
typedef int (*TFScan)(void *, int);
typedef int (*TFCheck)(void *, void *, void *, int);

enum { KMTS = 1, KIMAGE, KMODEL, KINST, KCLF, KRES };

typedef struct { void **v; int n; } List;
typedef struct Mts Mts;
typedef struct { int kind; Mts *mts; Img *img; int plane; } MImg;
typedef struct { int kind; Mts *mts; MImg *img; uint16_t *name; TArea win; double ax, ay; } Model;
typedef struct { int kind; Mts *mts; MImg *img; Model *model; double x, y; } Inst;
struct Mts { int kind, refs, modified, ga; double rad, thr, gax, gay; TArea last; uint16_t *comment; List imgs, models, insts; };

/* A template: the window's integer box (l, t, w, h) relative to the origin. */
typedef struct { uint16_t *name; int ax, ay; TArea win; int l, t, w, h; double *tpl; Model *src; } CModel;
typedef struct { int kind, refs, version, trigger, qtype; double thr; uint16_t *comment, *mtsname, *date; int32_t lcs[98]; int n; CModel *m; } Clf;

typedef struct { double q, x, y, dx, dy; uint16_t *name; int aid; } Hit;
typedef struct { int kind, refs, n; Hit *h; } Res;

int TransformMTSImage(void *p, TMatrix m);

/* Everything below is internal to the library, not exported. */
#pragma GCC visibility push(hidden)

#define AS(p, k) (kindof(p) == (k) ? (void *)(p) : NULL)
#define RND(v) ((int)floor((v) + 0.5))

extern const uint16_t EMPTY[1];
void reg(void *p);
int kindof(void *p);
Img *img(void *p);
int wlen(const uint16_t *s);
uint16_t *wdup(const uint16_t *s);
int wcmp(const uint16_t *a, const uint16_t *b);
void ladd(List *l, void *p);
int lidx(List *l, void *p);
void *lget(List *l, int i);
void box(TArea a, int *l, int *t, int *r, int *b);
void mapPoint(TMatrix m, double *x, double *y);
TArea mapArea(TArea a, TMatrix m);
Mts *newMts(double rad, double thr);
void freeMts(Mts *m);
void freeImage(MImg *im);
void freeModel(Model *md);
void freeInst(Inst *i);
MImg *addImage(Mts *m, Img *im, int plane);
Model *addModel(MImg *im, const uint16_t *name, TArea win);
Inst *addInst(MImg *im, Model *md, double x, double y);
Clf *newClf(void);
void freeClf(Clf *c);
CModel *mtsModels(Mts *m, int *n);
void freeModels(CModel *ms, int n);
Res *newRes(void);
void addHit(Res *r, double q, double x, double y, double dx, double dy, const uint16_t *name, int aid);
void sortHits(Hit *h, int n, int (*cmp)(Hit *, Hit *, double, double), double x, double y);
int byQuality(Hit *a, Hit *b, double x, double y);
void freeRes(Res *r);
int stepOf(int density);
double corr(const double *t, int w, int h, Img *im, int p, int x0, int y0, int step, int mean);
double parab(double a, double b, double c, double lo);
double instC(CModel *c, Inst *in, int step);
int bestFor(CModel *ms, int n, Inst *in, int step);
Mts *copyMts(Mts *m);
Clf *copyClf(Clf *c);

#pragma GCC visibility pop
