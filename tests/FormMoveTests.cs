/*
 * Exercises FormMove on real, shown forms by moving the window and the system pointer, then
 * pumping messages until the bounds settle. Each test goes through Run, which attaches a FormMove,
 * shows the form and closes it afterwards. The tests expect a form placed on the top edge to slide
 * up, leaving 4 pixels on screen. A form on the left or right edge should stretch to the
 * working-area height and hide beside that edge. Moving the pointer onto the visible strip should
 * bring the form back.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MoveForm.Tests
{
    // One class: the tests share the one pointer and must not run in parallel.
    public class FormMoveTests
    {
        /// <summary>
        /// Read once from the primary screen; the expected rectangles are computed from these
        /// values.
        /// </summary>
        private static readonly int screenWidth = Screen.PrimaryScreen.Bounds.Width;
        private static readonly int workingHeight = Screen.PrimaryScreen.WorkingArea.Height;

        /// <summary>
        /// Runs DoEvents every 10 ms until done returns true or the time runs out, which lets
        /// FormMove's timer tick; passing () =&gt; false simply waits the full time.
        /// </summary>
        private static void Pump(int milliseconds, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static void Expect(Form form, Rectangle bounds)
        {
            // Pump does not fail on timeout, so the assertion afterwards reports the actual
            // bounds.
            Pump(5000, () => form.Bounds == bounds);
            Assert.Equal(bounds, form.Bounds);
        }

        // Attaches a FormMove to a 250 x 300 form as a program does, shows it, runs the job and closes it.
        private static void Run(Form form, Action<Form, FormMove> job)
        {
            form.Size = new Size(250, 300);
            FormMove formMove = new FormMove();
            formMove.Form = form;
            form.Show();
            // Lets the newly shown form settle before the job starts moving it.
            Pump(500, () => false);
            try
            {
                job(form, formMove);
            }
            finally
            {
                // Closed in finally so a failed assertion does not leave a window on the shared
                // screen.
                form.Close();
            }
        }

        private static void PointerOff()
        {
            // Mid-width and 50 pixels down: away from the side edges and below any 4-pixel top
            // strip, so a docked form stays hidden.
            Cursor.Position = new Point(screenWidth / 2, 50);
        }

        private class ThreadForm : Form
        {
            public bool MovedFromOtherThread;

            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                // InvokeRequired is true for a call from a thread other than the form's; |= keeps
                // the flag set once seen.
                MovedFromOtherThread |= InvokeRequired;
                base.SetBoundsCore(x, y, width, height, specified);
            }
        }

        [Fact]
        public void TopEdgeHidesAndShowsHandPlacedForm()
        {
            ThreadForm form = new ThreadForm();
            // Manual start position keeps the Location set before Show.
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(300, 200);
            Run(form, (f, m) =>
            {
                PointerOff();
                f.Location = new Point(100, 0);
                // With height 300 the top is -296, so rows 0 to 3 stay visible.
                Expect(f, new Rectangle(100, -(f.Height - 4), 250, 300));

                // (150, 1) lies on the visible strip, which spans x 100 to 350.
                Cursor.Position = new Point(150, 1);
                Expect(f, new Rectangle(100, 0, 250, 300));
                // Waits longer to check the form stays shown while the pointer remains over it.
                Pump(500, () => false);
                Assert.Equal(new Point(100, 0), f.Location);
                Assert.False(form.MovedFromOtherThread);
            });
        }

        [Fact]
        public void LeftEdgeStretchesHidesAndShows()
        {
            Run(new Form(), (f, m) =>
            {
                PointerOff();
                f.Location = new Point(0, 200);
                // x = -(250 - 4) = -246; the form is stretched to the working-area height,
                // starting at y 1.
                Expect(f, new Rectangle(-(f.Width - 4), 1, 250, workingHeight));

                Cursor.Position = new Point(1, 300);
                Expect(f, new Rectangle(0, 1, 250, workingHeight));
            });
        }

        [Fact]
        public void RightEdgeStretchesHidesAndShows()
        {
            Run(new Form(), (f, m) =>
            {
                PointerOff();
                f.Location = new Point(screenWidth - f.Width, 200);
                Expect(f, new Rectangle(screenWidth - 4, 1, 250, workingHeight));

                // screenWidth - 2 falls within the 4-pixel strip left at the right edge.
                Cursor.Position = new Point(screenWidth - 2, 300);
                Expect(f, new Rectangle(screenWidth - f.Width, 1, 250, workingHeight));
            });
        }

        [Fact]
        public void CornerDocksToTopFirst()
        {
            Run(new Form(), (f, m) =>
            {
                PointerOff();
                f.Location = new Point(0, 0);
                // (0, 0) touches both the top and left edges; top hiding is expected, with the
                // size unchanged.
                Expect(f, new Rectangle(0, -(f.Height - 4), 250, 300));
            });
        }

        [Fact]
        public void AwayFromEdgesGetsRecordedSizeBack()
        {
            Run(new Form(), (f, m) =>
            {
                // Resizing away from the edges, with the pointer over the form, sets the size the
                // test expects back after docking.
                f.Location = new Point(400, 300);
                Cursor.Position = new Point(450, 350);
                f.Size = new Size(300, 350);
                Pump(300, () => false);

                PointerOff();
                f.Location = new Point(0, 200);
                // The width is now 300, so x is -296.
                Expect(f, new Rectangle(-(f.Width - 4), 1, 300, workingHeight));

                f.Location = new Point(400, 300);
                Expect(f, new Rectangle(400, 300, 300, 350));
            });
        }

        [Fact]
        public void CloseStopsPolling()
        {
            Run(new Form(), (f, m) =>
            {
                // Reads the private timer by reflection; this depends on the field name staying
                // "timer".
                System.Windows.Forms.Timer timer = (System.Windows.Forms.Timer)typeof(FormMove).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
                Assert.True(timer.Enabled);
                f.Close();
                Assert.False(timer.Enabled);
            });

            // A form whose own Load handler closes it gets FormClosed before FormMove's Load.
            Form early = new Form();
            early.Load += delegate { early.Close(); };
            new FormMove().Form = early;
            Exception thrown = null;
            // Catches exceptions reported through Application.ThreadException during Show.
            ThreadExceptionEventHandler seen = (s, e) => thrown = e.Exception;
            Application.ThreadException += seen;
            try
            {
                early.Show();
            }
            finally
            {
                // Unhooked so the handler does not outlive this test.
                Application.ThreadException -= seen;
            }
            Assert.Null(thrown);
        }
    }
}
