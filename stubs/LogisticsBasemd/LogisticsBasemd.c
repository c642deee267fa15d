/* Stand-in for the scanner device library LogisticsBasemd.dll (not the real one; it drives no
 * camera). vslbInitBaseApp reads cameras and parcels from a text config (see sample.cfg: [camera]
 * key, user_id, online; [parcel] key, result, code, area, weight, volume, image, waybill; images
 * are binary PGM (P5) files beside the config). vslbRun hands each offline camera to the attached
 * disconnect callback and each parcel to the result callback on a worker thread; vslbStop waits
 * for the parcels already read, an empty stop signal ends the run early. Exposure, gain, contrast
 * and frame rate are kept per camera. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/time.h>
#include "LogisticsBasemd.h"

typedef struct { VslbCameraTags tags; int param[4]; } Camera;   /* exposure, gain, contrast, frame rate */

typedef struct {
    char key[256];
    int outputResult, output, hasVolume;
    VslbStringArray codes;
    VslbRectAreaArray areas;
    int weight;
    VslbVolumeInfo volume;
    VslbImage image, waybill;
} Parcel;

typedef struct {
    Camera cams[VSLB_MAX_CAMERAS];
    int camNum, parcelNum, running;
    Parcel *parcels;
    VslbRunResultCB runCB;
    VslbCameraDisconnectCB disconnectCB;
    pthread_t worker;
    volatile int stopAll;
    char *json;                                                     /* the last camera JSON, kept by the library */
} App;

/* min, max, start value of exposure, gain, contrast, frame rate; out of range sets the min */
static const int paramRange[4][3] = { { 20, 1000000, 5000 }, { 1, 24, 1 }, { 1, 100, 50 }, { 1, 120, 30 } };

static int LoadPgm(const char *dir, const char *name, VslbImage *img)
{
    char path[2048];
    int maxVal;
    FILE *f;
    snprintf(path, sizeof(path), "%s%s", name[0] == '/' ? "" : dir, name);
    f = fopen(path, "rb");
    if (f == NULL) {
        return -1;
    }
    if (fscanf(f, "P5 %d %d %d", &img->width, &img->height, &maxVal) != 3 || fgetc(f) == EOF) {
        fclose(f);
        return -1;
    }
    img->dataSize = img->width * img->height;
    img->ImageData = malloc(img->dataSize);
    maxVal = (int)fread(img->ImageData, 1, img->dataSize, f);
    fclose(f);
    return maxVal == img->dataSize ? 0 : -1;
}

static int ReadParcel(Parcel *p, const char *dir, const char *name, const char *val)
{
    VslbPoint *pt;
    if (strcmp(name, "key") == 0) {
        snprintf(p->key, sizeof(p->key), "%s", val);
    } else if (strcmp(name, "result") == 0) {
        p->outputResult = atoi(val);
    } else if (strcmp(name, "weight") == 0) {
        p->weight = atoi(val);
    } else if (strcmp(name, "code") == 0 && p->codes.strNum < VSLB_MAX_CODES) {
        strncpy(p->codes.szStr + VSLB_CODE_LEN * p->codes.strNum++, val, VSLB_CODE_LEN - 1);
    } else if (strcmp(name, "area") == 0 && p->areas.areaNum < VSLB_MAX_CODES) {
        pt = p->areas.szArea[p->areas.areaNum++].szPoint;
        return sscanf(val, "%f,%f,%f,%f,%f,%f,%f,%f", &pt[0].x, &pt[0].y, &pt[1].x, &pt[1].y,
                      &pt[2].x, &pt[2].y, &pt[3].x, &pt[3].y) == 8 ? 0 : -1;
    } else if (strcmp(name, "volume") == 0) {
        p->hasVolume = 1;
        return sscanf(val, "%f,%f,%f", &p->volume.length, &p->volume.width, &p->volume.height) == 3 ? 0 : -1;
    } else if (strcmp(name, "image") == 0) {
        return LoadPgm(dir, val, &p->image);
    } else if (strcmp(name, "waybill") == 0) {
        return LoadPgm(dir, val, &p->waybill);
    }
    return 0;
}

static void ReadCamera(Camera *c, const char *name, const char *val)
{
    if (strcmp(name, "key") == 0) {
        snprintf(c->tags.key, VSLB_TAG_LEN, "%s", val);
    } else if (strcmp(name, "user_id") == 0) {
        snprintf(c->tags.deviceUserID, VSLB_TAG_LEN, "%s", val);
    } else if (strcmp(name, "online") == 0) {
        c->tags.isOnline = atoi(val);
    }
}

App *vslbCreateBaseApp(void)
{
    return calloc(1, sizeof(App));
}

/* handInMode is not used by this stand-in */
int vslbInitBaseApp(App *app, const char *cfgPath, int handInMode)
{
    char line[2048], dir[1024], *val;
    const char *slash = strrchr(cfgPath, '/');
    int i, section = 0, rc = 1;
    FILE *f = app == NULL ? NULL : fopen(cfgPath, "r");
    if (f == NULL) {
        return -1;
    }
    snprintf(dir, sizeof(dir), "%.*s", slash ? (int)(slash - cfgPath + 1) : 0, cfgPath);
    while (rc > 0 && fgets(line, sizeof(line), f) != NULL) {
        line[strcspn(line, "\r\n")] = '\0';
        val = strchr(line, '=');
        if (strcmp(line, "[camera]") == 0) {
            section = app->camNum < VSLB_MAX_CAMERAS ? 1 : 0;
            if (section == 1) {
                app->camNum++;
                app->cams[app->camNum - 1].tags.isOnline = 1;
                for (i = 0; i < 4; i++) {
                    app->cams[app->camNum - 1].param[i] = paramRange[i][2];
                }
            }
        } else if (strcmp(line, "[parcel]") == 0) {
            section = 2;
            app->parcels = realloc(app->parcels, ++app->parcelNum * sizeof(Parcel));
            memset(&app->parcels[app->parcelNum - 1], 0, sizeof(Parcel));
        } else if (val != NULL && line[0] != '#') {
            *val++ = '\0';
            if (section == 1) {
                ReadCamera(&app->cams[app->camNum - 1], line, val);
            } else if (section == 2 && ReadParcel(&app->parcels[app->parcelNum - 1], dir, line, val) < 0) {
                rc = -1;
            }
        }
    }
    fclose(f);
    return rc;
}

static void *RunWorker(void *arg)
{
    App *app = arg;
    Parcel *p;
    VslbRunResult r;
    struct timeval tv;
    int i;
    for (i = 0; i < app->camNum; i++) {
        if (app->cams[i].tags.isOnline != 1 && app->disconnectCB != NULL) {
            app->disconnectCB(app->cams[i].tags);
        }
    }
    for (i = 0; i < app->parcelNum && !app->stopAll; i++) {
        p = &app->parcels[i];
        memset(&r, 0, sizeof(r));
        r.outputResult = p->outputResult != 0 ? p->outputResult : (p->codes.strNum > 0 ? 1 : 2);
        r.codes = &p->codes;
        r.resultAreas = &p->areas;
        r.steadyWeight = p->weight;
        r.volumeInfo = p->hasVolume ? &p->volume : NULL;
        r.image = p->image.ImageData != NULL ? &p->image : NULL;
        r.waybillImage = p->waybill.ImageData != NULL ? &p->waybill : NULL;
        gettimeofday(&tv, NULL);
        r.codeTimeStamp = tv.tv_sec * 1000LL + tv.tv_usec / 1000;
        p->output = 1;
        app->runCB(p->key, &r);
    }
    return NULL;
}

int vslbRun(App *app, VslbRunResultCB procRunCB)
{
    if (app == NULL || procRunCB == NULL || app->running) {
        return -1;
    }
    app->runCB = procRunCB;
    app->stopAll = 0;
    if (pthread_create(&app->worker, NULL, RunWorker, app) != 0) {
        return -1;
    }
    app->running = 1;
    return 1;
}

int vslbAttachCameraDisconnectCB(App *app, VslbCameraDisconnectCB cb)
{
    if (app == NULL || cb == NULL) {
        return -1;
    }
    app->disconnectCB = cb;
    return 1;
}

int vslbDetachCameraDisconnectCB(App *app, VslbCameraDisconnectCB cb)
{
    if (app == NULL || cb == NULL || app->disconnectCB != cb) {
        return -1;
    }
    app->disconnectCB = NULL;
    return 1;
}

/* "" ends the whole run; a code (any case) is accepted when a parcel with it has been handed over */
int vslbSetStopSignal(App *app, const char *barcode, int mode)
{
    int i, j;
    if (app == NULL || barcode == NULL || mode < 0 || mode > 2) {
        return -1;
    }
    if (barcode[0] == '\0') {
        app->stopAll = 1;
        return 1;
    }
    for (i = 0; i < app->parcelNum; i++) {
        for (j = 0; j < app->parcels[i].codes.strNum; j++) {
            if (app->parcels[i].output && strcasecmp(app->parcels[i].codes.szStr + j * VSLB_CODE_LEN, barcode) == 0) {
                return 1;
            }
        }
    }
    return -1;
}

int vslbStop(App *app)
{
    if (app == NULL) {
        return -1;
    }
    if (app->running) {
        pthread_join(app->worker, NULL);
        app->running = 0;
    }
    return 1;
}

int vslbFiniBaseApp(App *app)
{
    int i;
    if (app == NULL || app->running) {
        return -1;
    }
    for (i = 0; i < app->parcelNum; i++) {
        free(app->parcels[i].image.ImageData);
        free(app->parcels[i].waybill.ImageData);
    }
    free(app->parcels);
    app->parcels = NULL;
    app->parcelNum = 0;
    app->camNum = 0;
    return 1;
}

void vslbDestroyBaseApp(App *app)
{
    if (app != NULL) {
        free(app->json);
    }
    free(app);
}

/* the returned JSON stays the library's until the next call or destroy; tags from camera indexCam on, total of all cameras */
char *vslbGetWorkCameraKey(App *app, int indexCam, VslbCameraTagsArray *arr)
{
    char *json, *p;
    int i;
    memset(arr, 0, sizeof(*arr));
    if (app == NULL) {
        return NULL;
    }
    free(app->json);
    p = json = app->json = malloc(app->camNum * (2 * VSLB_TAG_LEN + 64) + 3);
    *p++ = '[';
    for (i = indexCam < 0 ? 0 : indexCam; i < app->camNum; i++) {
        arr->cameraTags[arr->tagsNum++] = app->cams[i].tags;
        p += sprintf(p, "%s{\"key\":\"%s\",\"deviceUserID\":\"%s\",\"isOnline\":%d}", p[-1] == '[' ? "" : ",",
                     app->cams[i].tags.key, app->cams[i].tags.deviceUserID, app->cams[i].tags.isOnline);
    }
    strcpy(p, "]");
    arr->totalCameraNum = app->camNum;
    return json;
}

int vslbGetWorkCameraCount(App *app)
{
    return app == NULL ? -1 : app->camNum;
}

/* indexCam < 0: every camera; >= camera count: camera 0; an offline camera can't be set */
static int SetParam(App *app, int indexCam, int which, int value)
{
    int i, rc = 1;
    if (app == NULL || app->camNum == 0) {
        return -2;
    }
    if (value < paramRange[which][0] || value > paramRange[which][1]) {
        value = paramRange[which][0];
    }
    if (indexCam >= app->camNum) {
        indexCam = 0;
    }
    for (i = 0; i < app->camNum; i++) {
        if (indexCam < 0 || i == indexCam) {
            if (app->cams[i].tags.isOnline == 1) {
                app->cams[i].param[which] = value;
            } else {
                rc = -1;
            }
        }
    }
    return rc;
}

static int GetParam(App *app, int indexCam, int which)
{
    if (app == NULL || app->camNum == 0) {
        return -2;
    }
    return app->cams[indexCam >= 0 && indexCam < app->camNum ? indexCam : 0].param[which];
}

int vslbSetExposureTime(App *app, int indexCam, int exposureTimeN) { return SetParam(app, indexCam, 0, exposureTimeN); }
int vslbGetExposureTime(App *app, int indexCam) { return GetParam(app, indexCam, 0); }
int vslbSetGain(App *app, int indexCam, int gainN) { return SetParam(app, indexCam, 1, gainN); }
int vslbGetGain(App *app, int indexCam) { return GetParam(app, indexCam, 1); }
int vslbSetContrast(App *app, int indexCam, int contrastN) { return SetParam(app, indexCam, 2, contrastN); }
int vslbGetContrast(App *app, int indexCam) { return GetParam(app, indexCam, 2); }
int vslbSetFrameRate(App *app, int indexCam, int frameRateN) { return SetParam(app, indexCam, 3, frameRateN); }
int vslbGetFrameRate(App *app, int indexCam) { return GetParam(app, indexCam, 3); }

/* this stand-in has no serial port and no sorter: a command for a made instance is taken */
int vslbSetSerialPortCommand(App *app, int command)
{
    return app == NULL ? -1 : 1;
}

int vslbWndSendMsg(App *app, const char *filePath, const char *barcodeInfo, int sendMode)
{
    return app == NULL || filePath == NULL || barcodeInfo == NULL ? -1 : 1;
}
