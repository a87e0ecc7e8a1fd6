/*
 * Replacement for the native WoV setup service, which these machines lack. It answers that
 * wake-on-voice is supported, keeps the user SV sensitivity and models path that Set hands it and
 * returns them from Query. LPTStr strings arrive as UTF-8 under Mono, and the path that Query
 * hands back stays owned by this library, as the caller reads it with PtrToStringAuto.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define WOV_SUCCESS 0

typedef struct {
    uint32_t userSvSensitivity;
    char *userModelsPath;
} WOV_SETUP_CONFIGURATION;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static WOV_SETUP_CONFIGURATION configuration;

int WSIsWovSupportedWrapper(int *isWovSupported)
{
    *isWovSupported = 1;
    return WOV_SUCCESS;
}

int WSSetUserModelsAndSvWrapper(uint32_t userSvSensitivity, const char *userModelsPath)
{
    pthread_mutex_lock(&lock);
    free(configuration.userModelsPath);
    configuration.userSvSensitivity = userSvSensitivity;
    configuration.userModelsPath = userModelsPath ? strdup(userModelsPath) : NULL;
    pthread_mutex_unlock(&lock);
    return WOV_SUCCESS;
}

int WSQueryWrapper(WOV_SETUP_CONFIGURATION *wovSetupConfiguration)
{
    pthread_mutex_lock(&lock);
    *wovSetupConfiguration = configuration;
    pthread_mutex_unlock(&lock);
    return WOV_SUCCESS;
}
