/*
 * Stand-in for the native wake-on-voice audio library (an audio device and its driver, which
 * these machines lack); it is not a rebuilt driver. It reports version 2.2, far-field support,
 * 2 microphone channels plus 1 loopback channel at 16-bit depth and container, and a
 * two-microphone geometry. Its audio comes from the 16 kHz, 16-bit mono WAV file named by
 * WOV_STUB_AUDIO (silence when that is unset or unreadable): each GetBuffer hands out the next
 * 100 ms, and GetBufferRaw the same samples copied to all three channels. A stream created with an
 * event handle, and one re-armed by Stop(true), gets its wake phrase about two seconds later: the
 * handle, a Mono wait handle, is set through Mono's embedding API from a thread of its own.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define WOV_SUCCESS 0
#define WOV_INVALID_STATE 1 /* IntelWoVErrorCodes.InvalidState */
#define SAMPLE_RATE 16000
#define CHUNK_SAMPLES (SAMPLE_RATE / 10)
#define RAW_CHANNELS 3
#define WAKE_DELAY_SECONDS 2
#define PHRASE_SAMPLES SAMPLE_RATE
#define MAX_MICROPHONES 8

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;

typedef struct {
    uint16_t usType;
    int16_t wXCoord, wYCoord, wZCoord, wVerticalAngle, wHorizontalAngle;
} MIC_COORDINATES;

typedef struct {
    uint16_t usVersion, usMicArrayType;
    int16_t wVerticalAngleBegin, wVerticalAngleEnd, wHorizontalAngleBegin, wHorizontalAngleEnd;
    uint16_t usFrequencyBandLo, usFrequencyBandHi, usNumberOfMicrophones;
    MIC_COORDINATES KsMicCoord[MAX_MICROPHONES];
} MIC_ARRAY_GEOMETRY;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int16_t *input;
static uint32_t inputSamples;
static uint32_t position, chunkStart;
static int created, started;
static void *wakeHandle;
static unsigned wakeGeneration;
static int16_t *ppBuffer, *rawBuffer;

/* Reads the data chunk of a 16-bit mono WAV file; anything else leaves the input silent. */
static void LoadInput(void)
{
    const char *path = getenv("WOV_STUB_AUDIO");
    FILE *file = path ? fopen(path, "rb") : NULL;
    char id[4];
    uint32_t size;
    if (!file)
        return;
    fseek(file, 12, SEEK_SET);
    while (fread(id, 1, 4, file) == 4 && fread(&size, 4, 1, file) == 1) {
        if (memcmp(id, "data", 4) == 0) {
            input = malloc(size);
            inputSamples = input ? fread(input, 2, size / 2, file) : 0;
            break;
        }
        fseek(file, size + (size & 1), SEEK_CUR);
    }
    fclose(file);
}

/* Copies the chunk that starts at chunkStart; returns 1 when the input wraps to its start in it. */
static int FillChunk(int16_t *target, int channels)
{
    int wrapped = 0;
    for (uint32_t i = 0, at = chunkStart; i < CHUNK_SAMPLES; i++, at++) {
        if (inputSamples && at >= inputSamples) {
            at = 0;
            wrapped = 1;
        }
        for (int channel = 0; channel < channels; channel++)
            target[i * channels + channel] = inputSamples ? input[at] : 0;
    }
    return wrapped;
}

static void Advance(uint32_t samples)
{
    position = inputSamples ? (position + samples) % inputSamples : 0;
}

static void SetMonoEvent(void *handle)
{
    void *(*getRootDomain)(void) = dlsym(RTLD_DEFAULT, "mono_get_root_domain");
    void *(*threadAttach)(void *) = dlsym(RTLD_DEFAULT, "mono_thread_attach");
    void (*threadDetach)(void *) = dlsym(RTLD_DEFAULT, "mono_thread_detach");
    void *(*getCorlib)(void) = dlsym(RTLD_DEFAULT, "mono_get_corlib");
    void *(*classFromName)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
    void *(*methodFromName)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    void *(*runtimeInvoke)(void *, void *, void **, void **) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    void *args[1] = { &handle };
    void *thread;
    if (!getRootDomain || !threadAttach || !getCorlib || !classFromName || !methodFromName || !runtimeInvoke)
        return;
    thread = threadAttach(getRootDomain());
    runtimeInvoke(methodFromName(classFromName(getCorlib(), "System.Threading", "NativeEventCalls"), "SetEvent_internal", 1),
                  NULL, args, NULL);
    if (threadDetach)
        threadDetach(thread);
}

/* Sets the handle after the delay unless the stream was destroyed, stopped or re-armed since. */
static void *WakeThread(void *generation)
{
    void *handle = NULL;
    sleep(WAKE_DELAY_SECONDS);
    pthread_mutex_lock(&lock);
    if ((unsigned)(uintptr_t)generation == wakeGeneration && created) {
        handle = wakeHandle;
        Advance(WAKE_DELAY_SECONDS * SAMPLE_RATE);
    }
    pthread_mutex_unlock(&lock);
    if (handle)
        SetMonoEvent(handle);
    return NULL;
}

/* Called with the lock held; a new generation cancels the wake phrase pending before it. */
static void Arm(int arm)
{
    pthread_t thread;
    wakeGeneration++;
    if (arm && wakeHandle && pthread_create(&thread, NULL, WakeThread, (void *)(uintptr_t)wakeGeneration) == 0)
        pthread_detach(thread);
}

void LoadAudioDll(void)
{
    pthread_mutex_lock(&lock);
    if (!input)
        LoadInput();
    pthread_mutex_unlock(&lock);
}

void FreeAudioDll(void)
{
}

int IsFarfieldSupported(void)
{
    return 1;
}

void AudioGetVersion(uint32_t *major, uint32_t *minor)
{
    *major = 2;
    *minor = 2;
}

static int CreateStream(void *wupEventHandle)
{
    pthread_mutex_lock(&lock);
    created = 1;
    started = 0;
    wakeHandle = wupEventHandle;
    Arm(1);
    pthread_mutex_unlock(&lock);
    return WOV_SUCCESS;
}

int AudioCreateStream(int mode, int type, void *wupEventHandle)
{
    return CreateStream(wupEventHandle);
}

int AudioCreateStreamV2(GUID guid, int mode, void *wupEventHandle)
{
    return CreateStream(wupEventHandle);
}

int AudioDestroyStream(void)
{
    int result = WOV_INVALID_STATE;
    pthread_mutex_lock(&lock);
    if (created) {
        created = started = 0;
        Arm(0);
        result = WOV_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int Start(void)
{
    int result = WOV_INVALID_STATE;
    pthread_mutex_lock(&lock);
    if (created) {
        started = 1;
        result = WOV_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int Stop(int arm)
{
    int result = WOV_INVALID_STATE;
    pthread_mutex_lock(&lock);
    if (created) {
        started = 0;
        Arm(arm);
        result = WOV_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Hands out the current chunk in a new buffer; the preprocessed stream moves on to the next chunk. */
static int HandOut(int16_t **buffer, int channels, int16_t **startAddr, int64_t *size, uint32_t *bufferWarningFlags)
{
    int result = WOV_INVALID_STATE;
    pthread_mutex_lock(&lock);
    if (started) {
        free(*buffer);
        *buffer = malloc(CHUNK_SAMPLES * channels * sizeof(int16_t));
        if (buffer == &ppBuffer)
            chunkStart = position;
        *bufferWarningFlags = FillChunk(*buffer, channels);
        if (buffer == &ppBuffer)
            Advance(CHUNK_SAMPLES);
        *startAddr = *buffer;
        *size = CHUNK_SAMPLES * channels * sizeof(int16_t);
        result = WOV_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int GetBuffer(int16_t **startAddr, int64_t *size, uint32_t *bufferWarningFlags)
{
    return HandOut(&ppBuffer, 1, startAddr, size, bufferWarningFlags);
}

int GetBufferRaw(int16_t **startAddr, int64_t *size, uint32_t *bufferWarningFlags)
{
    return HandOut(&rawBuffer, RAW_CHANNELS, startAddr, size, bufferWarningFlags);
}

static int Release(int16_t **buffer)
{
    pthread_mutex_lock(&lock);
    int result = *buffer ? WOV_SUCCESS : WOV_INVALID_STATE;
    free(*buffer);
    *buffer = NULL;
    pthread_mutex_unlock(&lock);
    return result;
}

int ReleaseBuffer(int64_t size)
{
    return Release(&ppBuffer);
}

int ReleaseBufferRaw(int64_t size)
{
    return Release(&rawBuffer);
}

/* The key phrase is the second of input that ends at the current position. */
static void PhraseFrames(uint32_t *begin, uint32_t *end)
{
    pthread_mutex_lock(&lock);
    *end = position;
    *begin = position > PHRASE_SAMPLES ? position - PHRASE_SAMPLES : 0;
    pthread_mutex_unlock(&lock);
}

int AudioWuPNotifQuery(uint32_t *onsetBufferFrames, uint32_t *phraseFrames, int *discontinuity,
                       uint16_t *keyPhraseId, int16_t *svScore, int16_t *kpdScore)
{
    uint32_t begin, end;
    PhraseFrames(&begin, &end);
    *onsetBufferFrames = begin;
    *phraseFrames = end - begin;
    *discontinuity = 0;
    *keyPhraseId = 0;
    *svScore = *kpdScore = 0;
    return WOV_SUCCESS;
}

int AudioWuPNotifQueryV2(uint32_t *onsetBegin, uint32_t *onsetEnd, int *onsetDiscontinuous, uint32_t *keyphraseBegin,
                         uint32_t *keyphraseEnd, int *discontinuity, uint16_t *keyPhraseId, int16_t *svScore,
                         int16_t *kpdScore)
{
    PhraseFrames(keyphraseBegin, keyphraseEnd);
    *onsetBegin = *keyphraseBegin;
    *onsetEnd = *keyphraseEnd;
    *onsetDiscontinuous = *discontinuity = 0;
    *keyPhraseId = 0;
    *svScore = *kpdScore = 0;
    return WOV_SUCCESS;
}

int AudioQueryStreamFormat(uint32_t *micChannelsCount, uint32_t *refChannelsCount, uint32_t *bitDepth,
                           uint32_t *containerSize, uint32_t *reserved)
{
    *micChannelsCount = 2;
    *refChannelsCount = 1;
    *bitDepth = *containerSize = 16;
    return WOV_SUCCESS;
}

/* The vendor string is freed by the caller with Marshal.FreeCoTaskMem, which is free() under Mono. */
int AudioQuery(GUID guid, char **preprocessingVendor, int *isDspPreprocessingAvailable, int *isDinglessModeAvailable,
               int *isCsWovAvailable, uint32_t *micArrayChannels, uint32_t *loopbackChannels,
               uint32_t *ksMicCoordArrayLen)
{
    *preprocessingVendor = strdup("Stand-in audio device");
    *isDspPreprocessingAvailable = *isDinglessModeAvailable = 1;
    *isCsWovAvailable = 0;
    *micArrayChannels = 2;
    *loopbackChannels = 1;
    *ksMicCoordArrayLen = 2;
    return WOV_SUCCESS;
}

/* A linear array of two omnidirectional microphones 100 mm apart. */
int AudioMicArrayQuery(MIC_ARRAY_GEOMETRY *geometry)
{
    memset(geometry, 0, sizeof(*geometry));
    geometry->usVersion = 0x0100;
    geometry->wHorizontalAngleBegin = -90;
    geometry->wHorizontalAngleEnd = 90;
    geometry->usFrequencyBandLo = 80;
    geometry->usFrequencyBandHi = 8000;
    geometry->usNumberOfMicrophones = 2;
    geometry->KsMicCoord[0].wXCoord = -50;
    geometry->KsMicCoord[1].wXCoord = 50;
    return WOV_SUCCESS;
}
