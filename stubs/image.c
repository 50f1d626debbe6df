/* Stand-in for the image library (libImageCVC.so), not the real one. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include "image.h"

/* The live images; a finalizer thread may release one while another thread calls in. */
static Img *live;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Img *find(void *p)
{
    Img *i;
    pthread_mutex_lock(&lock);
    for (i = live; i && i != p; i = i->next);
    pthread_mutex_unlock(&lock);
    return i;
}

/* A new image (count 1) from w*h*planes pixel values, or all zero when pixels is NULL. */
void *CreateImageFromPixels(int w, int h, int planes, const uint8_t *pixels)
{
    size_t n = (size_t)w * h * planes;
    Img *im;
    if (w <= 0 || h <= 0 || planes <= 0) return NULL;
    im = calloc(1, sizeof *im);
    im->pix = calloc(n, 1);
    if (pixels) memcpy(im->pix, pixels, n);
    im->refs = 1; im->w = w; im->h = h; im->planes = planes;
    pthread_mutex_lock(&lock);
    im->next = live; live = im;
    pthread_mutex_unlock(&lock);
    return im;
}

int ImageWidth(void *img) { Img *i = find(img); return i ? i->w : 0; }
int ImageHeight(void *img) { Img *i = find(img); return i ? i->h : 0; }
int ImagePlanes(void *img) { Img *i = find(img); return i ? i->planes : 0; }

int CopyImagePixels(void *img, uint8_t *out)
{
    Img *i = find(img);
    if (!i) return 0;
    memcpy(out, i->pix, (size_t)i->w * i->h * i->planes);
    return 1;
}

int ShareObject(void *obj)
{
    Img *i = find(obj);
    if (!i) return 0;
    i->refs++;
    return 1;
}

int ReleaseObject(void **obj)
{
    Img *i = obj ? find(*obj) : NULL, **p;
    if (!i) return 0;
    if (--i->refs == 0) {
        pthread_mutex_lock(&lock);
        for (p = &live; *p != i; p = &(*p)->next);
        *p = i->next;
        pthread_mutex_unlock(&lock);
        free(i->pix);
        free(i);
    }
    *obj = NULL;
    return 1;
}
