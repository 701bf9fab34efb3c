/*
 * Stands in for flyover_recoder.dll, the native screen recorder that 028 RecoderWin7 drives (a device, Windows only).
 * It keeps the recorder's state (created, info set, started, paused, stopped, destroyed), the file path and the
 * audio flag, and answers each function RecoderWin7 imports: a call that the state does not allow fails.
 * It captures nothing and writes no file; it has no audio device.
 */
#include <stdbool.h>
#include <stdlib.h>
#include <string.h>

typedef enum { CREATED, INFO_SET, STARTED, PAUSED, STOPPED } recoder_state;

typedef struct {
    recoder_state state;
    char *file_path;
    bool support_audio;
} recoder;

void *CreateRecoder(void *app_ptr, void *userdata)
{
    return calloc(1, sizeof(recoder));
}

void *SetRecoderInfo(void *recoder_ptr, const char *file_path, int support_audio)
{
    recoder *r = recoder_ptr;
    if (r->state == STARTED || r->state == PAUSED)
        return NULL;
    free(r->file_path);
    r->file_path = file_path ? strdup(file_path) : NULL;
    r->support_audio = support_audio != 0;
    r->state = INFO_SET;
    return r;
}

bool CheckAudioSupport(void *recoder_ptr)
{
    return false;
}

bool StartRecoder(void *recoder_ptr)
{
    recoder *r = recoder_ptr;
    if (r->state != INFO_SET && r->state != STOPPED)
        return false;
    if (r->file_path == NULL || r->file_path[0] == '\0')
        return false;
    r->state = STARTED;
    return true;
}

bool IsPauseRecoder(void *recoder_ptr)
{
    return ((recoder *)recoder_ptr)->state == PAUSED;
}

bool PauseRecoder(void *recoder_ptr)
{
    recoder *r = recoder_ptr;
    if (r->state != STARTED)
        return false;
    r->state = PAUSED;
    return true;
}

bool ResumeRecoder(void *recoder_ptr)
{
    recoder *r = recoder_ptr;
    if (r->state != PAUSED)
        return false;
    r->state = STARTED;
    return true;
}

void StopRecoder(void *recoder_ptr)
{
    recoder *r = recoder_ptr;
    if (r->state == STARTED || r->state == PAUSED)
        r->state = STOPPED;
}

void DestroyRecoder(void *recoder_ptr)
{
    recoder *r = recoder_ptr;
    free(r->file_path);
    free(r);
}
