/*
 * Stand-in for coredll.dll, the Windows CE kernel, with the event calls that
 * the examples and the DHHalLib stand-in make. Under Mono a wait handle must be
 * one of Mono's own, so CreateEventW makes a System.Threading event through
 * Mono's embedding API (exported by the mono process) and returns its handle.
 */
#include <stdint.h>
#include <stddef.h>

#define TRUE 1
#define FALSE 0
#define MAX_EVENTS 64

typedef void MonoObject;

void *mono_get_corlib(void);
void *mono_domain_get(void);
void *mono_class_from_name(void *image, const char *name_space, const char *name);
MonoObject *mono_object_new(void *domain, void *klass);
void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
MonoObject *mono_runtime_invoke(void *method, void *obj, void **params, MonoObject **exc);
uint32_t mono_gchandle_new(MonoObject *obj, int pinned);
MonoObject *mono_gchandle_get_target(uint32_t gchandle);
void *mono_class_get_property_from_name(void *klass, const char *name);
MonoObject *mono_property_get_value(void *prop, void *obj, void **params, MonoObject **exc);
void *mono_object_unbox(MonoObject *obj);

/* The events made here: their handles and the GC handles that keep them alive. */
static struct { void *handle; uint32_t gchandle; } events[MAX_EVENTS];
static int event_count;

void *CreateEventW(void *lpEventAttributes, int bManualReset, int bInitialState, const void *lpName)
{
    void *klass = mono_class_from_name(mono_get_corlib(), "System.Threading",
                                       bManualReset ? "ManualResetEvent" : "AutoResetEvent");
    MonoObject *event, *handle;
    uint8_t initial = bInitialState != 0;
    void *args[1] = { &initial };

    if (event_count == MAX_EVENTS)
        return NULL;
    event = mono_object_new(mono_domain_get(), klass);
    mono_runtime_invoke(mono_class_get_method_from_name(klass, ".ctor", 1), event, args, NULL);
    handle = mono_property_get_value(mono_class_get_property_from_name(klass, "Handle"), event, NULL, NULL);
    events[event_count].handle = *(void **)mono_object_unbox(handle);
    events[event_count].gchandle = mono_gchandle_new(event, FALSE);
    return events[event_count++].handle;
}

int SetEvent(void *hEvent)
{
    MonoObject *event;
    void *klass;
    int i;

    for (i = 0; i < event_count; i++)
    {
        if (events[i].handle == hEvent)
        {
            event = mono_gchandle_get_target(events[i].gchandle);
            klass = mono_class_from_name(mono_get_corlib(), "System.Threading", "EventWaitHandle");
            mono_runtime_invoke(mono_class_get_method_from_name(klass, "Set", 0), event, NULL, NULL);
            return TRUE;
        }
    }
    return FALSE;
}
