/*
 * Stand-in for the native eye detector Lib_PointDetect.dll, which can't be had: the one call 036
 * makes, GetEyesPointDetect(image, width, height, points). The image is 8-bit grey, its rows
 * padded to 4 bytes as a GDI+ 8-bit bitmap's are; points gets 30 ints: the eye in the image's
 * left half at 0-1, the one in its right half at 2-3, the upper lip at 26-27, the rest 0.
 * A plain detector: each point is the darkest small square of its region (eyes in the band
 * from a fifth to half the height, the lip in the middle of the lower part). It returns 0 when
 * found, 1 when the image is too small or the eye regions are not darker than the face, and
 * 2 when a buffer is missing.
 */
#include <string.h>

static long box(const unsigned char *img, int stride, int x, int y, int r)
{
    long s = 0;
    for (int j = y - r; j <= y + r; j++)
        for (int i = x - r; i <= x + r; i++)
            s += img[j * stride + i];
    return s;
}

/* darkest square of radius r centred in [x0,x1)x[y0,y1); returns its mean */
static int darkest(const unsigned char *img, int stride, int r, int x0, int x1, int y0, int y1, int *px, int *py)
{
    long best = -1;
    for (int y = y0 + r; y < y1 - r; y++)
        for (int x = x0 + r; x < x1 - r; x++) {
            long s = box(img, stride, x, y, r);
            if (best < 0 || s < best) { best = s; *px = x; *py = y; }
        }
    return (int)(best / ((2 * r + 1) * (2 * r + 1)));
}

int GetEyesPointDetect(const unsigned char *img, int width, int height, int *points)
{
    if (img == 0 || points == 0)
        return 2;
    memset(points, 0, 30 * sizeof(int));
    if (width < 16 || height < 16)
        return 1;
    int stride = (width + 3) & ~3, r = width / 32 > 1 ? width / 32 : 1;

    long all = 0;
    for (int y = 0; y < height; y++)
        for (int x = 0; x < width; x++)
            all += img[y * stride + x];
    int mean = (int)(all / ((long)width * height));

    int top = height / 5, bottom = height / 2;
    int left = darkest(img, stride, r, 0, width / 2, top, bottom, &points[0], &points[1]);
    int right = darkest(img, stride, r, width / 2, width, top, bottom, &points[2], &points[3]);
    darkest(img, stride, r, width / 4, width * 3 / 4, height * 3 / 5, height * 9 / 10, &points[26], &points[27]);
    return (left < mean * 3 / 4 && right < mean * 3 / 4) ? 0 : 1;
}
