/* Stand-in for the native VoidAR plugin, which can't be had here (camera device, the maker's
 * recognition and tracking engine, its cloud service). Plain, but every answer comes from what it
 * was given: the camera yields a changing test frame, every registered target is seen in order,
 * and the cloud's database is the text file named by VOIDAR_CLOUD (name, url, metadata a line,
 * tab-separated). Its own notes go to the debug log that SetDebugLog hands it, else to standard
 * output. */
#include <math.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_TARGETS 64
#define NAME_SIZE 1024
#define MARKERLESS 3 /* marker types as Init gets them: Shape 1, Image 2, Markerless 3, MarkerSlam 4 */

typedef struct { char name[NAME_SIZE]; const char *kind; int size; } Target;

static struct {
    int opened, capturing, width, height, frame;
    int matching, markerType, trackingMax, shapeLevel, extensionTracking, markerless, seen;
    int cloud, cloudReported, profiling, profileFrames, targetCount;
    Target targets[MAX_TARGETS];
    void (*log)(const char *);
} s;

static void note(const char *format, ...)
{
    char line[256];
    va_list args;
    va_start(args, format);
    vsnprintf(line, sizeof line, format, args);
    va_end(args);
    if (s.log) {
        s.log(line);
        return;
    }
    printf("VoidAR stand-in: %s\n", line);
    fflush(stdout);
}

static void add_target(const char *name, const char *kind, int size)
{
    if (s.targetCount == MAX_TARGETS) return;
    Target *t = &s.targets[s.targetCount++];
    snprintf(t->name, NAME_SIZE, "%s", name);
    t->kind = kind;
    t->size = size;
}

void SetDebugLog(void (*log)(const char *))
{
    s.log = log;
    note("stand-in: camera %s %dx%d, capturing %d, marker type %d, %d targets, cloud %d",
         s.opened ? "open" : "closed", s.width, s.height, s.capturing, s.markerType, s.targetCount, s.cloud);
}

void Init(int markerType, int extensionTracking, int trackingMax)
{
    s.markerType = markerType;
    s.extensionTracking = extensionTracking;
    s.trackingMax = trackingMax;
}

void SetShapeMatchLevel(int level) { s.shapeLevel = level; }
void EnabledExtensionTracking(int use) { s.extensionTracking = use; }

int OpenCamera(int index, int width, int height, int format)
{
    s.opened = 1;
    s.width = width;
    s.height = height;
    note("camera %d opened, %dx%d", index, width, height);
    return 1;
}

void CloseCamera(void) { s.opened = s.capturing = 0; }
void StartCapture(void) { s.capturing = s.opened; }
void StopCapture(void) { s.capturing = 0; }

void InitBGTexture(int *texName1, int *texName2, int *width, int *height)
{
    *texName1 = *texName2 = 0;
    *width = s.width;
    *height = s.height;
}

/* A pinhole lens whose focal length is the camera width in pixels. */
void GetFOV(int screenWidth, int screenHeight, float *fov, float *scaleX, float *scaleY)
{
    double f = s.width;
    double shown = s.height;
    if ((double)screenWidth / screenHeight > (double)s.width / s.height)
        shown = (double)s.width * screenHeight / screenWidth;
    *scaleX = (float)(s.width / f);
    *scaleY = (float)(s.height / f);
    *fov = (float)(2 * atan(shown / 2 / f));
}

void AddImageTarget(const char *url, const unsigned char *data, int width, int height)
{
    add_target(url, "image", width * height);
}

void AddImageBinaryTarget(const char *url, const unsigned char *data, int size)
{
    add_target(url, "binary", size);
}

void AddShapeImageTarget(int *success, const char *name, int tracking)
{
    *success = s.capturing;
    if (s.capturing) add_target(name, "shape", 0);
}

void RemoveImageTarget(const char *name)
{
    for (int i = 0; i < s.targetCount; i++)
        if (strcmp(s.targets[i].name, name) == 0) {
            memmove(&s.targets[i], &s.targets[i + 1], (s.targetCount - i - 1) * sizeof(Target));
            s.targetCount--;
            return;
        }
}

void FinishAddImageTargets(void) { note("%d targets registered", s.targetCount); }

void saveImageTargetDescriptor(const char *path)
{
    FILE *f = fopen(path, "w");
    if (!f) return;
    for (int i = 0; i < s.targetCount; i++)
        fprintf(f, "%s\t%s\t%d\n", s.targets[i].name, s.targets[i].kind, s.targets[i].size);
    fclose(f);
}

void Match(void) { s.matching = 1; }
void Reset(void) { s.matching = 0; }

/* A pose with no rotation and translation (x, y, z), column-major. */
static void pose(double *m, double x, double y, double z)
{
    memset(m, 0, 16 * sizeof(double));
    m[0] = m[5] = m[10] = m[15] = 1;
    m[12] = x;
    m[13] = y;
    m[14] = z;
}

void GetMatchResult(unsigned char *pixels, int *width, int *height, int *imageResult, double *matrices,
                    char *names, int *trackingIndex, int *cloudResult)
{
    s.seen = 0;
    if (!s.capturing) {
        *imageResult = -1;
        *trackingIndex = 0;
        return;
    }
    s.frame++;
    if (s.profiling) s.profileFrames++;
    *imageResult = 1;
    *width = s.width;
    *height = s.height;
    if (pixels)
        for (int i = 0; i < s.width * s.height; i++) {
            unsigned char *p = pixels + 4 * i;
            p[0] = (unsigned char)(i % s.width + s.frame);
            p[1] = (unsigned char)(i / s.width);
            p[2] = (unsigned char)s.frame;
            p[3] = 255;
        }
    if (s.markerType == MARKERLESS) {
        if (s.markerless) {
            pose(matrices, 0, 0, 5);
            matrices[16] = 0;
            matrices[17] = 0;
            matrices[18] = -5;
        }
        s.seen = s.markerless;
    } else if (s.matching) {
        size_t used = 0;
        for (int i = 0; i < s.targetCount && s.seen < s.trackingMax && s.seen < 9; i++) {
            size_t len = strlen(s.targets[i].name);
            if (used + len + 2 > NAME_SIZE) break;
            memcpy(names + used, s.targets[i].name, len);
            names[used + len] = ',';
            used += len + 1;
            pose(matrices + 16 * s.seen, s.seen, 0, 5);
            s.seen++;
        }
        names[used] = 0;
    }
    *trackingIndex = s.seen > 0;
}

int GetTrackingStatus(void) { return s.seen > 0; }

void StartMarkerlessTracking(int *errorCode)
{
    s.markerless = s.capturing;
    *errorCode = !s.capturing;
}

void ResetMarkerless(int *errorCode)
{
    s.markerless = 0;
    *errorCode = 0;
}

/* Keys are kept, not checked: no account service exists here. */
void SetUser(const char *accessKey, const char *secretKey, int useCloud)
{
    s.cloud = useCloud == 1;
    note("cloud %s", s.cloud ? "on" : "off");
}

/* The cloud's database, or NULL where it can't be read. */
static FILE *open_cloud(void)
{
    const char *path = getenv("VOIDAR_CLOUD");
    return path ? fopen(path, "r") : NULL;
}

int HasNetworkConnection(void)
{
    FILE *f = open_cloud();
    if (f) fclose(f);
    return f != NULL;
}

static void copy_field(char *to, const char *from, size_t size)
{
    snprintf(to, size, "%.*s", (int)strcspn(from, "\t\r\n"), from);
}

/* Reports the next line not yet reported, while cloud recognition runs. */
void GetNewCloudTarget(int *result, char *url, char *name, char *metadata)
{
    char line[3 * NAME_SIZE];
    FILE *f = s.cloud && s.matching && s.capturing ? open_cloud() : NULL;
    *result = 1;
    if (!f) return;
    for (int i = 0; fgets(line, sizeof line, f); i++) {
        char *second = strchr(line, '\t');
        char *third = second ? strchr(second + 1, '\t') : NULL;
        if (i < s.cloudReported || !third) continue;
        copy_field(name, line, NAME_SIZE);
        copy_field(url, second + 1, NAME_SIZE);
        copy_field(metadata, third + 1, NAME_SIZE);
        add_target(name, "cloud", 0);
        s.cloudReported = i + 1;
        *result = 0;
        break;
    }
    fclose(f);
}

void StartProfile(void)
{
    s.profiling = 1;
    s.profileFrames = 0;
}

void StopProfile(void)
{
    s.profiling = 0;
    note("%d frames profiled", s.profileFrames);
}

void UnloadResource(void)
{
    memset(&s, 0, sizeof s);
    note("unloaded");
}
