/*
 * Drives the game from tests. A background thread builds Game1, attaches an SDL virtual joystick,
 * adds a drawable component and runs the game loop. A test queues a step, and the component's Draw
 * takes the steps one at a time and calls each once a tick until it returns true. Meanwhile the
 * test thread blocks until that step finishes, fails or times out, or the game ends. Pad buttons
 * are set on the virtual joystick, keys are sent with xdotool, and private fields and methods are
 * reached by reflection. XDG_DATA_HOME points at a temporary folder, so saves land there and are
 * deleted on Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace HackTris.Tests
{
    /// <summary>
    /// Runs the real Game1 on a thread of its own, with a virtual game pad, and lets a test act on
    /// it once a tick, in Draw, on the thread that owns GL. Saves go to a folder of the run's own.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        /// <summary>
        /// These are button indices on the virtual joystick. The mapping built in AttachPad names
        /// b0 as a, b4 as back, b6 as start and b11 to b14 as the d-pad, so these values match the
        /// buttons the game reads.
        /// </summary>
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, Up = 11, Down = 12, Left = 13, Right = 14;

        public Game1 Game;
        /// <summary>
        /// The folder is made when the driver is built, before the game thread starts, so the
        /// game's first save or load already goes here.
        /// </summary>
        public readonly string SaveFolder = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// This completes when the game thread leaves Run, or fails with whatever that thread
        /// threw. Continuations do not run on the game thread.
        /// </summary>
        readonly TaskCompletionSource ended = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// Test threads fill this queue and Stepper empties it on the game thread, hence a
        /// concurrent queue.
        /// </summary>
        readonly ConcurrentQueue<Step> steps = new ConcurrentQueue<Step>();
        IntPtr pad;

        public GameDriver()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // Game1 is built on this thread, so Draw, the GL context and every step all
                    // run on it.
                    using (Game = new Game1())
                    {
                        // The pad is attached before Run, so it is present from the first tick.
                        AttachPad();
                        Game.Components.Add(new Stepper(Game, this));
                        Game.Run();
                    }
                    ended.SetResult();
                }
                catch (Exception e)
                {
                    ended.SetException(e);
                }
            });
            // A background thread cannot keep the test process alive if the game never ends.
            thread.IsBackground = true;
            thread.Start();
        }

        public Task Ended
        {
            get { return ended.Task; }
        }

        /// <summary>
        /// Runs done once a tick on the game thread until it returns true.
        /// </summary>
        public void Until(Func<bool> done, double seconds = 15)
        {
            var step = new Step { Done = done };
            steps.Enqueue(step);
            // Waits for whichever comes first: the step finishing (0), the game ending (1) or the
            // time running out (-1).
            int which = Task.WaitAny(new Task[] { step.Result.Task, ended.Task }, TimeSpan.FromSeconds(seconds));
            if (which == 0)
            {
                // Rethrows an exception thrown by done, so an assert failing on the game thread
                // fails the test.
                step.Result.Task.GetAwaiter().GetResult();
                return;
            }
            // Cancelling completes the step, so if Stepper reaches it later it drops it without
            // calling done again.
            step.Result.TrySetCanceled();
            // If the game thread failed, its exception is rethrown here in place of the timeout.
            if (which == 1)
                ended.Task.GetAwaiter().GetResult();
            throw new TimeoutException(which == 1 ? "the game has ended" : "the game did not get there");
        }

        public void Do(Action action)
        {
            Until(() => { action(); return true; });
        }

        public T Get<T>(Func<T> read)
        {
            T value = default(T);
            // The value is written on the game thread and read only after Do has returned, when
            // the step has completed.
            Do(() => value = read());
            return value;
        }

        /// <summary>
        /// Holds a pad button down in one tick and lets it go in the next.
        /// </summary>
        public void Press(int button)
        {
            // Each Do takes its own tick, so the button stays down from one Draw to the next and
            // the game reads it as one press.
            Do(() => SetButton(button, true));
            Do(() => SetButton(button, false));
        }

        public void SetButton(int button, bool down)
        {
            SDL_JoystickSetVirtualButton(pad, button, (byte)(down ? 1 : 0));
        }

        public void Key(string key, bool down)
        {
            // Waiting for xdotool to exit inside the step means the key event has been sent before
            // the step counts as done.
            Do(() => Process.Start("xdotool", (down ? "keydown " : "keyup ") + key).WaitForExit());
        }

        public static T Field<T>(object owner, string name)
        {
            // An owner that is a Type means a static field on that type, read with a null target;
            // any other owner is the instance itself.
            return (T)FieldInfo(owner, name).GetValue(owner as Type == null ? owner : null);
        }

        public static void SetField(object owner, string name, object value)
        {
            FieldInfo(owner, name).SetValue(owner as Type == null ? owner : null, value);
        }

        public static void Call(object owner, string name)
        {
            // Only non-public instance methods without parameters can be called this way.
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, null);
        }

        static FieldInfo FieldInfo(object owner, string name)
        {
            return (owner as Type ?? owner.GetType()).GetField(name,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        public void Dispose()
        {
            // xUnit disposes a class fixture after the class's last test, so the folder lasts
            // through every test.
            Directory.Delete(SaveFolder, true);
        }

        void AttachPad()
        {
            // A virtual joystick with six axes, fifteen buttons and no hats, as the parameter
            // names give them.
            int index = SDL_JoystickAttachVirtual(2, 6, 15, 0);
            // The GUID's text form is 32 characters plus a terminating zero, hence 33 bytes of
            // which 32 are read back.
            var text = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), text, text.Length);
            string guid = Encoding.ASCII.GetString(text, 0, 32);
            // The mapping is keyed by the GUID text with characters four to seven set to zeros. It
            // names all fifteen buttons and six axes, so SDL can open the joystick as a game
            // controller with the layout in the constants above.
            SDL_GameControllerAddMapping(guid.Substring(0, 4) + "0000" + guid.Substring(8) + ",Virtual pad,"
                + "a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8,leftshoulder:b9,"
                + "rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,"
                + "righty:a3,lefttrigger:a4,righttrigger:a5,");
            pad = SDL_JoystickOpen(index);
        }

        class Step
        {
            public Func<bool> Done;
            /// <summary>
            /// Settled once: with success when Done returns true, with the exception Done threw, or
            /// cancelled by Until on timeout.
            /// </summary>
            public TaskCompletionSource Result = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        class Stepper : DrawableGameComponent
        {
            GameDriver driver;
            /// <summary>
            /// The step being run, kept across ticks until Done returns true or throws.
            /// </summary>
            Step current;

            public Stepper(Microsoft.Xna.Framework.Game game, GameDriver driver) : base(game)
            {
                this.driver = driver;
            }

            public override void Draw(GameTime gameTime)
            {
                // A new step is taken only when none is running, so steps run one at a time in
                // queue order.
                if (current == null && !driver.steps.TryDequeue(out current))
                    return;
                try
                {
                    // A step already cancelled by Until is dropped without calling Done.
                    if (!current.Result.Task.IsCompleted && !current.Done())
                        return;
                    current.Result.TrySetResult();
                }
                catch (Exception e)
                {
                    current.Result.TrySetException(e);
                }
                // Cleared after success, failure or cancellation, so the next tick takes the next
                // queued step.
                current = null;
            }
        }

        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport(Sdl)] static extern Guid SDL_JoystickGetDeviceGUID(int index);
        [DllImport(Sdl)] static extern void SDL_JoystickGetGUIDString(Guid guid, byte[] text, int size);
        [DllImport(Sdl)] static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte down);
    }

    /// <summary>
    /// Runs a class's tests in the order they are written, since they share one game.
    /// </summary>
    public class DeclarationOrder : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            // A method's metadata token follows its place in the class, so sorting by it gives the
            // written order.
            return testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
        }
    }
}
