/*
 * Replacement for the native MultiPa setup service (a setup service for several voice assistants
 * that these machines lack). It keeps a table of subscribed assistants, their vendor acronym and
 * language and whether a PDT model is registered for them. The languages of a vendor come from
 * MultiPaVendorLanguages.txt beside this library: a line a vendor, its acronym, then its LCIDs.
 * Strings come in as UTF-16, as LPWStr is marshalled under Mono too.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MULTIPA_SUCCESS 0x000
#define MULTIPA_ASSISTANT_NOT_SUBSCRIBED 0x006 /* IntelMultiPaSetupErrorCodes.AssistantNotSubscribed */
#define MULTIPA_PDT_MODEL_NOT_REGISTERED 0x016 /* IntelMultiPaSetupErrorCodes.PdtModelNotRegistered */
#define MAX_ASSISTANTS 16
#define MAX_VENDORS 32
#define MAX_LANGUAGES 64
#define NAME_LENGTH 64

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;

typedef struct {
    GUID guid;
    char vendor[NAME_LENGTH];
    uint32_t language;
    int pdtRegistered;
} ASSISTANT;

typedef struct {
    char acronym[NAME_LENGTH];
    uint16_t count;
    uint32_t languages[MAX_LANGUAGES];
} VENDOR;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static ASSISTANT assistants[MAX_ASSISTANTS];
static int assistantCount;
static VENDOR vendors[MAX_VENDORS];
static int vendorCount;

/* Acronyms are plain ASCII, so each UTF-16 unit is narrowed to one byte. */
static void Narrow(const uint16_t *wide, char *narrow)
{
    int i = 0;
    for (; wide && wide[i] && i < NAME_LENGTH - 1; i++)
        narrow[i] = (char)wide[i];
    narrow[i] = 0;
}

static ASSISTANT *FindAssistant(GUID guid)
{
    for (int i = 0; i < assistantCount; i++)
        if (memcmp(&assistants[i].guid, &guid, sizeof(GUID)) == 0)
            return &assistants[i];
    return NULL;
}

void LoadMultiPaDll(void)
{
    Dl_info info;
    char path[4096], line[1024];
    FILE *file;
    pthread_mutex_lock(&lock);
    vendorCount = 0;
    if (dladdr((void *)LoadMultiPaDll, &info) && info.dli_fname) {
        snprintf(path, sizeof(path), "%s", info.dli_fname);
        snprintf(line, sizeof(line), "%s/MultiPaVendorLanguages.txt", dirname(path));
        if ((file = fopen(line, "r"))) {
            while (vendorCount < MAX_VENDORS && fgets(line, sizeof(line), file)) {
                VENDOR *vendor = &vendors[vendorCount];
                char *token = strtok(line, " \t\r\n");
                if (!token)
                    continue;
                snprintf(vendor->acronym, NAME_LENGTH, "%s", token);
                vendor->count = 0;
                while (vendor->count < MAX_LANGUAGES && (token = strtok(NULL, " \t\r\n")))
                    vendor->languages[vendor->count++] = (uint32_t)strtoul(token, NULL, 0);
                vendorCount++;
            }
            fclose(file);
        }
    }
    pthread_mutex_unlock(&lock);
}

void FreeMultiPaDll(void)
{
}

int AssistantSubscribe(GUID appGuid, const uint16_t *vendorAcronym, uint32_t appLanguage)
{
    pthread_mutex_lock(&lock);
    ASSISTANT *assistant = FindAssistant(appGuid);
    if (!assistant && assistantCount < MAX_ASSISTANTS) {
        assistant = &assistants[assistantCount++];
        memset(assistant, 0, sizeof(*assistant));
        assistant->guid = appGuid;
    }
    if (assistant) {
        Narrow(vendorAcronym, assistant->vendor);
        assistant->language = appLanguage;
    }
    pthread_mutex_unlock(&lock);
    return MULTIPA_SUCCESS;
}

void AssistantUnsubscribe(GUID appGuid)
{
    pthread_mutex_lock(&lock);
    ASSISTANT *assistant = FindAssistant(appGuid);
    if (assistant)
        *assistant = assistants[--assistantCount];
    pthread_mutex_unlock(&lock);
}

int RegisterPdt(GUID appGuid, uint32_t flags)
{
    int result = MULTIPA_ASSISTANT_NOT_SUBSCRIBED;
    pthread_mutex_lock(&lock);
    ASSISTANT *assistant = FindAssistant(appGuid);
    if (assistant) {
        assistant->pdtRegistered = 1;
        result = MULTIPA_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int UnregisterPdt(GUID appGuid)
{
    int result = MULTIPA_PDT_MODEL_NOT_REGISTERED;
    pthread_mutex_lock(&lock);
    ASSISTANT *assistant = FindAssistant(appGuid);
    if (assistant && assistant->pdtRegistered) {
        assistant->pdtRegistered = 0;
        result = MULTIPA_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Asked with too small an array, it only tells the count; the caller then asks again. */
int QueryCapabilities(GUID appGuid, const uint16_t *vendorAcronym, uint16_t *numberOfSupportedLanguages,
                      uint32_t *supportedLanguages)
{
    char acronym[NAME_LENGTH];
    uint16_t count = 0;
    Narrow(vendorAcronym, acronym);
    pthread_mutex_lock(&lock);
    for (int i = 0; i < vendorCount; i++) {
        if (strcasecmp(vendors[i].acronym, acronym) == 0) {
            count = vendors[i].count;
            if (supportedLanguages && *numberOfSupportedLanguages >= count)
                memcpy(supportedLanguages, vendors[i].languages, count * sizeof(uint32_t));
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    *numberOfSupportedLanguages = count;
    return MULTIPA_SUCCESS;
}

int QueryCurrentLanguage(GUID appGuid, uint32_t *currentLanguage, uint16_t *numberOfActivePas)
{
    int result = MULTIPA_ASSISTANT_NOT_SUBSCRIBED;
    pthread_mutex_lock(&lock);
    ASSISTANT *assistant = FindAssistant(appGuid);
    if (assistant) {
        *currentLanguage = assistant->language;
        *numberOfActivePas = (uint16_t)assistantCount;
        result = MULTIPA_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}
