/* Stand-in for Windows' user32 where Windows is absent: windows kept in memory (class name, text, parent,
   visibility, the two extra DWORDs, the window procedure), with the functions that the add-in's NativeMethods
   calls and the few that a host needs to make and drive windows. Texts are UTF-16, as with the W functions. */
#include <stdint.h>

typedef intptr_t (*WNDPROC)(intptr_t hwnd, uint32_t message, intptr_t wparam, intptr_t lparam);
typedef int (*WNDENUMPROC)(intptr_t hwnd, intptr_t lparam);

enum { MAX_WINDOWS = 256, MAX_TEXT = 256, GWL_WNDPROC = -4, WS_VISIBLE = 0x10000000 };

struct window
{
    uint16_t class_name[MAX_TEXT], text[MAX_TEXT];
    intptr_t parent;
    int visible;
    int32_t dwords[2];
    WNDPROC proc;
};

/* Window handle n is windows[n - 1]; handle 1 is the desktop. */
static struct window windows[MAX_WINDOWS];
static int count = 1;

static struct window *find(intptr_t hwnd) { return hwnd >= 1 && hwnd <= count ? &windows[hwnd - 1] : 0; }

static int copy_text(uint16_t *to, const uint16_t *from, int max)
{
    int length = 0;
    for (; from && from[length] && length < max - 1; length++) to[length] = from[length];
    if (max > 0) to[length] = 0;
    return length;
}

intptr_t DefWindowProcW(intptr_t hwnd, uint32_t message, intptr_t wparam, intptr_t lparam) { return 0; }

intptr_t GetDesktopWindow(void) { return 1; }

intptr_t CreateWindowExW(uint32_t ex_style, const uint16_t *class_name, const uint16_t *name, uint32_t style, int x, int y,
                         int width, int height, intptr_t parent, intptr_t menu, intptr_t instance, void *param)
{
    if (count == MAX_WINDOWS) return 0;
    struct window *window = &windows[count++];
    copy_text(window->class_name, class_name, MAX_TEXT);
    copy_text(window->text, name, MAX_TEXT);
    window->parent = parent ? parent : GetDesktopWindow();
    window->visible = (style & WS_VISIBLE) != 0;
    window->proc = DefWindowProcW;
    return count;
}

int GetClassNameW(intptr_t hwnd, uint16_t *buffer, int max) { return find(hwnd) ? copy_text(buffer, find(hwnd)->class_name, max) : 0; }

int GetWindowTextW(intptr_t hwnd, uint16_t *buffer, int max) { return find(hwnd) ? copy_text(buffer, find(hwnd)->text, max) : 0; }

/* Index 0 and 4 are the extra DWORDs, GWL_WNDPROC the window procedure. */
intptr_t GetWindowLongPtrW(intptr_t hwnd, int index)
{
    struct window *window = find(hwnd);
    if (!window) return 0;
    return index == GWL_WNDPROC ? (intptr_t)window->proc : index == 0 || index == 4 ? window->dwords[index / 4] : 0;
}

intptr_t SetWindowLongPtrW(intptr_t hwnd, int index, intptr_t value)
{
    struct window *window = find(hwnd);
    intptr_t previous = GetWindowLongPtrW(hwnd, index);
    if (window && index == GWL_WNDPROC) window->proc = (WNDPROC)value;
    if (window && (index == 0 || index == 4)) window->dwords[index / 4] = (int32_t)value;
    return previous;
}

intptr_t GetWindowLongW(intptr_t hwnd, int index) { return GetWindowLongPtrW(hwnd, index); }

intptr_t SetWindowLongW(intptr_t hwnd, int index, intptr_t value) { return SetWindowLongPtrW(hwnd, index, value); }

/* Enumerates every descendant of the window, in the order they were made, until the procedure returns 0. */
int EnumChildWindows(intptr_t parent, WNDENUMPROC proc, intptr_t lparam)
{
    for (intptr_t hwnd = 2; hwnd <= count; hwnd++)
    {
        intptr_t ancestor = find(hwnd)->parent;
        while (ancestor && ancestor != parent) ancestor = find(ancestor)->parent;
        if (ancestor && !proc(hwnd, lparam)) break;
    }
    return 1;
}

int ShowWindow(intptr_t hwnd, int command)
{
    struct window *window = find(hwnd);
    int previous = window && window->visible;
    if (window) window->visible = command != 0;
    return previous;
}

int IsWindowVisible(intptr_t hwnd) { return find(hwnd) && find(hwnd)->visible; }

/* Destroys a window: it and its children leave the desktop's tree. */
int DestroyWindow(intptr_t hwnd) { return find(hwnd) ? (find(hwnd)->parent = 0, 1) : 0; }

/* Ends a dialog: it is hidden, as Windows hides it before destroying it. */
int EndDialog(intptr_t hwnd, intptr_t result) { return ShowWindow(hwnd, 0), find(hwnd) != 0; }

intptr_t CallWindowProcW(WNDPROC proc, intptr_t hwnd, uint32_t message, intptr_t wparam, intptr_t lparam)
{
    return proc(hwnd, message, wparam, lparam);
}

intptr_t SendMessageW(intptr_t hwnd, uint32_t message, intptr_t wparam, intptr_t lparam)
{
    return find(hwnd) ? find(hwnd)->proc(hwnd, message, wparam, lparam) : 0;
}
