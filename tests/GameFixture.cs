using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using PELVENOR.Controls;
using PELVENOR.States;
using Xunit;

namespace PELVENOR.Tests
{
    /// <summary>
    /// One Game1, run for a frame under the display (xvfb-run), on a thread of its own: MonoGame's
    /// graphics calls belong to the thread that opened the window, so every test runs there.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;
        private Game1 game;
        private Exception startError;

        public GameFixture()
        {
            thread = new Thread(() =>
            {
                try
                {
                    game = new Game1();
                    game.RunOneFrame();
                }
                catch (Exception e)
                {
                    startError = e;
                }
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
                game?.Dispose();
            });
            thread.Start();
        }

        public void Run(Action<Game1> test)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        if (startError != null)
                            throw startError;
                        test(game);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        public void Dispose()
        {
            work.CompleteAdding();
            thread.Join();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The state that the game changes to next frame; cleared, so each test sees its own.
        /// </summary>
        public static State TakeNextState(Game1 game)
        {
            FieldInfo next = typeof(Game1).GetField("_nextState", BindingFlags.NonPublic | BindingFlags.Instance);
            var state = (State)next.GetValue(game);
            next.SetValue(game, null);
            return state;
        }

        /// <summary>
        /// Fires the Click handlers of the state's button with this text, as a release over it does.
        /// </summary>
        public static void Click(State state, string text)
        {
            Button button = Field<List<Component>>(state, "_components").OfType<Button>().Single(b => b.Text == text);
            Field<EventHandler>(button, "Click").Invoke(button, EventArgs.Empty);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
