/* Stand-in for the image library (libImageCVC.so), not the real one: counted
   8-bit images, plane after plane. Shared by the two stand-in libraries. */
#include <stdint.h>

typedef struct Img { int refs, w, h, planes; uint8_t *pix; struct Img *next; } Img;

#define PIX(im, p, x, y) ((im)->pix[((size_t)(p) * (im)->h + (y)) * (im)->w + (x)])

void *CreateImageFromPixels(int w, int h, int planes, const uint8_t *pixels);
int ImageWidth(void *img);
int ShareObject(void *obj);
int ReleaseObject(void **obj);
