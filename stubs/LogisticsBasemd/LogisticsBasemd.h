/* Stand-in for the scanner device library LogisticsBasemd (not the real one): the structs that
 * LogisticsBaseCSharp/src/LogisticsAPIStruct.cs mirrors, and the callback types of LogisticsAPI. */
#ifndef LOGISTICS_BASEMD_H
#define LOGISTICS_BASEMD_H

#define VSLB_MAX_CODES 16
#define VSLB_CODE_LEN 256
#define VSLB_TAG_LEN 64
#define VSLB_MAX_CAMERAS 8

typedef struct { int strNum; char szStr[VSLB_MAX_CODES * VSLB_CODE_LEN]; } VslbStringArray;
typedef struct { float x; float y; } VslbPoint;
typedef struct { VslbPoint szPoint[4]; } VslbRectArea;
typedef struct { int areaNum; VslbRectArea szArea[VSLB_MAX_CODES]; } VslbRectAreaArray;
typedef struct { float length; float width; float height; } VslbVolumeInfo;
typedef struct { int width; int height; int dataSize; unsigned char *ImageData; } VslbImage;
typedef struct { char key[VSLB_TAG_LEN]; char deviceUserID[VSLB_TAG_LEN]; int isOnline; } VslbCameraTags;
typedef struct { int tagsNum; int totalCameraNum; VslbCameraTags cameraTags[VSLB_MAX_CAMERAS]; } VslbCameraTagsArray;

typedef struct {
    int outputResult;              /* 1 success, 2 failure, 3 OCR success, 5 no-code image to OCR */
    VslbStringArray *codes;
    VslbRectAreaArray *resultAreas;
    int steadyWeight;
    VslbVolumeInfo *volumeInfo;    /* NULL: no volume */
    VslbImage *image;              /* NULL: no image */
    long long codeTimeStamp;       /* ms since the epoch */
    VslbImage *waybillImage;       /* NULL: no waybill image */
} VslbRunResult;

typedef void (*VslbRunResultCB)(const char *picKey, VslbRunResult *result);
typedef void (*VslbCameraDisconnectCB)(VslbCameraTags cameraTag);

#endif
