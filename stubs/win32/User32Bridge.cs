// Managed half of the user32 stand-in (libuser32.so): answers GetParent, SetWindowText and PostMessage from
// the managed control tree of this process. Register() hands the callbacks to the native library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ControlDesk
{
    public static class User32Bridge
    {
        public const int HWND_BROADCAST = 0xffff;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetParentCallback(IntPtr hwnd);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetTextCallback(IntPtr hwnd, IntPtr text);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int PostCallback(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam);

        [DllImport("libuser32.so")]
        private static extern void SetUser32Callbacks(GetParentCallback getParent, SetTextCallback setText, PostCallback post);

        /// <summary>Id of a window message registered by name (the same id for the same name).</summary>
        [DllImport("libuser32.so")]
        public static extern uint RegisterWindowMessage(string name);

        // Kept in static fields so the garbage collector does not free them while native code holds them.
        private static GetParentCallback s_getParent;
        private static SetTextCallback s_setText;
        private static PostCallback s_post;

        private static readonly MethodInfo s_wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Message).MakeByRefType() }, null);

        public static void Register()
        {
            if (s_getParent == null)
            {
                s_getParent = GetParent;
                s_setText = SetWindowText;
                s_post = PostMessage;
            }
            SetUser32Callbacks(s_getParent, s_setText, s_post);
        }

        private static IntPtr GetParent(IntPtr hwnd)
        {
            Control control = Control.FromHandle(hwnd);
            return control != null && control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
        }

        private static int SetWindowText(IntPtr hwnd, IntPtr text)
        {
            Control control = Control.FromHandle(hwnd);
            if (control == null) return 0;
            string value = Marshal.PtrToStringAnsi(text) ?? string.Empty;
            if (control.InvokeRequired) control.Invoke(new Action(() => control.Text = value));
            else control.Text = value;
            return 1;
        }

        /// <summary>Delivers the message later on the target's thread: to every open form for HWND_BROADCAST,
        /// else to the control with that handle.</summary>
        private static int PostMessage(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam)
        {
            int delivered = 0;
            if ((long)hwnd == HWND_BROADCAST)
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>())) delivered += Deliver(form, msg, wparam, lparam);
            }
            else
            {
                Control control = Control.FromHandle(hwnd);
                if (control != null) delivered += Deliver(control, msg, wparam, lparam);
            }
            return delivered > 0 ? 1 : 0;
        }

        private static int Deliver(Control control, uint msg, IntPtr wparam, IntPtr lparam)
        {
            if (control.IsDisposed || !control.IsHandleCreated) return 0;
            control.BeginInvoke(new Action(() =>
            {
                if (control.IsDisposed) return;
                object[] args = { Message.Create(control.Handle, (int)msg, wparam, lparam) };
                s_wndProc.Invoke(control, args);
            }));
            return 1;
        }
    }
}
