/* Stand-in for the user32 functions the plug-in calls. Window questions are answered by managed code in
 * the host process (User32Bridge.cs), which registers its callbacks at start; window messages registered
 * by name get one id per string, from 0xC000 up as in Windows. */
#include <stdint.h>
#include <string.h>
#include <stdlib.h>
#include <strings.h>

typedef intptr_t (*get_parent_fn)(intptr_t);
typedef int (*set_text_fn)(intptr_t, const char *);
typedef int (*post_fn)(intptr_t, unsigned int, intptr_t, intptr_t);

static get_parent_fn s_get_parent;
static set_text_fn s_set_text;
static post_fn s_post;
static char *s_names[0x3FFF];
static unsigned int s_count;

void SetUser32Callbacks(get_parent_fn get_parent, set_text_fn set_text, post_fn post)
{
    s_get_parent = get_parent;
    s_set_text = set_text;
    s_post = post;
}

intptr_t GetParent(intptr_t hwnd)
{
    return s_get_parent ? s_get_parent(hwnd) : 0;
}

int SetWindowText(intptr_t hwnd, const char *text)
{
    return s_set_text ? s_set_text(hwnd, text) : 0;
}

int PostMessage(int hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam)
{
    return s_post ? s_post((intptr_t)hwnd, msg, wparam, lparam) : 0;
}

int GetForegroundWindow(void)
{
    return 0;
}

unsigned int RegisterWindowMessage(const char *name)
{
    unsigned int i;
    if (name == NULL || *name == '\0') return 0;
    for (i = 0; i < s_count; i++)
        if (strcasecmp(s_names[i], name) == 0) return 0xC000 + i;
    if (s_count == sizeof s_names / sizeof s_names[0]) return 0;
    s_names[s_count] = strdup(name);
    return 0xC000 + s_count++;
}
