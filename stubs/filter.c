/* Stand-in for MinosCVC (libMinosCVC.so), not the real library: the image
   filters. Each makes a new image, every plane, clamped to 0..255; borders
   clamp coordinates. */
#include <math.h>
#include <stdlib.h>
#include "minos.h"

typedef struct { void *reserved; int32_t c[25]; int32_t offset; } TFilterDef;
typedef int (*Rule)(Img *s, int p, int x, int y, const TFilterDef *k, int n);

static int at(Img *s, int p, int x, int y)
{
    x = x < 0 ? 0 : x >= s->w ? s->w - 1 : x;
    y = y < 0 ? 0 : y >= s->h ? s->h - 1 : y;
    return PIX(s, p, x, y);
}

static int laplace(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    return abs(4 * at(s, p, x, y) - at(s, p, x - 1, y) - at(s, p, x + 1, y) - at(s, p, x, y - 1) - at(s, p, x, y + 1));
}

static int sharpen(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    return 5 * at(s, p, x, y) - at(s, p, x - 1, y) - at(s, p, x + 1, y) - at(s, p, x, y - 1) - at(s, p, x, y + 1);
}

/* The n x n mean, offsets -(n-1)/2 .. n/2, rounded. */
static int mean(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    int i, j, sum = 0;
    for (j = -(n - 1) / 2; j <= n / 2; j++)
        for (i = -(n - 1) / 2; i <= n / 2; i++) sum += at(s, p, x + i, y + j);
    return (sum + n * n / 2) / (n * n);
}

/* 3x3 maximum for n = 1, minimum for n = 0. */
static int extreme(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    int i, j, v, r = at(s, p, x, y);
    for (j = -1; j <= 1; j++)
        for (i = -1; i <= 1; i++) {
            v = at(s, p, x + i, y + j);
            r = n ? (v > r ? v : r) : (v < r ? v : r);
        }
    return r;
}

static int edge2(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    return abs(at(s, p, x, y) - at(s, p, x + 1, y + 1)) + abs(at(s, p, x + 1, y) - at(s, p, x, y + 1));
}

static int sobel(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    int gx = at(s, p, x + 1, y - 1) + 2 * at(s, p, x + 1, y) + at(s, p, x + 1, y + 1)
           - at(s, p, x - 1, y - 1) - 2 * at(s, p, x - 1, y) - at(s, p, x - 1, y + 1);
    int gy = at(s, p, x - 1, y + 1) + 2 * at(s, p, x, y + 1) + at(s, p, x + 1, y + 1)
           - at(s, p, x - 1, y - 1) - 2 * at(s, p, x, y - 1) - at(s, p, x + 1, y - 1);
    return abs(gx) + abs(gy);
}

/* Coefficient c[(row + 2) * 5 + column + 2] weighs the pixel at (x + column, y + row). */
static int user(Img *s, int p, int x, int y, const TFilterDef *k, int n)
{
    int i, j, lo = n == 2 ? 0 : -(n / 2), hi = n == 2 ? 1 : n / 2, sum = 0, w = 0;
    for (j = lo; j <= hi; j++)
        for (i = lo; i <= hi; i++) {
            sum += k->c[(j + 2) * 5 + i + 2] * at(s, p, x + i, y + j);
            w += k->c[(j + 2) * 5 + i + 2];
        }
    return (w > 0 ? sum / w : sum) + k->offset;
}

/* Applies the rule at every pixel; half: half the size, the rule taken at (2x, 2y). */
static int apply(void *in, Rule f, const TFilterDef *k, int n, int half, void **out)
{
    Img *s = img(in), *d;
    int p, x, y, v;
    *out = NULL;
    if (!s || !(d = CreateImageFromPixels(half ? s->w / 2 : s->w, half ? s->h / 2 : s->h, s->planes, NULL))) return 0;
    for (p = 0; p < d->planes; p++)
        for (y = 0; y < d->h; y++)
            for (x = 0; x < d->w; x++) {
                v = f(s, p, half ? 2 * x : x, half ? 2 * y : y, k, n);
                PIX(d, p, x, y) = v < 0 ? 0 : v > 255 ? 255 : v;
            }
    *out = d;
    return 1;
}

int FilterLaplace3x3(void *in, void **out) { return apply(in, laplace, NULL, 0, 0, out); }
int FilterSharpen(void *in, void **out) { return apply(in, sharpen, NULL, 0, 0, out); }
int FilterLow2x2(void *in, void **out) { return apply(in, mean, NULL, 2, 0, out); }
int FilterLow3x3(void *in, void **out) { return apply(in, mean, NULL, 3, 0, out); }
int FilterLow5x5(void *in, void **out) { return apply(in, mean, NULL, 5, 0, out); }
int FilterDilate(void *in, void **out) { return apply(in, extreme, NULL, 1, 0, out); }
int FilterErode(void *in, void **out) { return apply(in, extreme, NULL, 0, 0, out); }
int FilterEdge2x2(void *in, void **out) { return apply(in, edge2, NULL, 0, 0, out); }
int FilterEdge3x3(void *in, void **out) { return apply(in, sobel, NULL, 0, 0, out); }
int FilterPyramid3x3(void *in, void **out) { return apply(in, mean, NULL, 3, 1, out); }
int FilterPyramid4x4(void *in, void **out) { return apply(in, mean, NULL, 4, 1, out); }
int FilterPyramid5x5(void *in, void **out) { return apply(in, mean, NULL, 5, 1, out); }
int FilterUser2x2(void *in, TFilterDef *k, void **out) { *out = NULL; return k && apply(in, user, k, 2, 0, out); }
int FilterUser3x3(void *in, TFilterDef *k, void **out) { *out = NULL; return k && apply(in, user, k, 3, 0, out); }
int FilterUser5x5(void *in, TFilterDef *k, void **out) { *out = NULL; return k && apply(in, user, k, 5, 0, out); }

/* One DFT of n values spaced by stride, in place; sign -1 forward, +1 backward (scaled by 1/n). */
static void dft(double *re, double *im, int n, int stride, int sign)
{
    double *r = calloc(n, sizeof *r), *i = calloc(n, sizeof *i), a;
    int u, x;
    for (u = 0; u < n; u++)
        for (x = 0; x < n; x++) {
            a = sign * 2 * M_PI * u * x / n;
            r[u] += re[x * stride] * cos(a) - im[x * stride] * sin(a);
            i[u] += re[x * stride] * sin(a) + im[x * stride] * cos(a);
        }
    for (u = 0; u < n; u++) {
        re[u * stride] = sign > 0 ? r[u] / n : r[u];
        im[u * stride] = sign > 0 ? i[u] / n : i[u];
    }
    free(r); free(i);
}

static void dft2(double *re, double *im, int w, int h, int sign)
{
    int x, y;
    for (y = 0; y < h; y++) dft(re + y * w, im + y * w, w, 1, sign);
    for (x = 0; x < w; x++) dft(re + x, im + x, h, w, sign);
}

int ButterWorth(void *in, int16_t high, double gain, int offset, int order, double range, void **out)
{
    Img *s = img(in), *d;
    int p, x, y, n, v;
    double *re, *im, fx, fy, g;
    *out = NULL;
    if (!s || range <= 0) return 0;
    n = s->w * s->h;
    d = CreateImageFromPixels(s->w, s->h, s->planes, NULL);
    re = malloc(n * sizeof *re); im = malloc(n * sizeof *im);
    for (p = 0; p < s->planes; p++) {
        for (x = 0; x < n; x++) { re[x] = s->pix[(size_t)p * n + x]; im[x] = 0; }
        dft2(re, im, s->w, s->h, -1);
        for (y = 0; y < s->h; y++)
            for (x = 0; x < s->w; x++) {
                fx = (x < s->w - x ? x : s->w - x) / (s->w / 2.0);
                fy = (y < s->h - y ? y : s->h - y) / (s->h / 2.0);
                g = 1 / (1 + pow(hypot(fx, fy) / range, 2.0 * order));
                g = high ? 1 - g : g;
                re[y * s->w + x] *= g; im[y * s->w + x] *= g;
            }
        dft2(re, im, s->w, s->h, 1);
        for (x = 0; x < n; x++) {
            v = (int)floor(re[x] * gain + offset + 0.5);
            d->pix[(size_t)p * n + x] = v < 0 ? 0 : v > 255 ? 255 : v;
        }
    }
    free(re); free(im);
    *out = d;
    return 1;
}
