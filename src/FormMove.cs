using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MoveForm
{
    public class FormMove : Component
    {
        private Form form;
        private Timer timer = new Timer();
        private Rectangle lastBoard;

        const int Docking = 0;
        const int Pre_docking = 1;
        const int OFF = 2;

        internal AnchorStyles dockside = AnchorStyles.None;
        private bool IsOrg = false;

        private int status = OFF;

        private IContainer components = null;

        /// <summary>
        /// FormMove 을 초기화 하고 dll에 form을 초기화시킨다
        /// </summary>
        public Form Form
        {
            get { return form; }
            set
            {
                form = value;
                InitializeComponent();
            }
        }

        public FormMove()
        {
        }

        private void form_Load(object sender, EventArgs e)
        {

            // form1 쓰레드와의 충돌을 막는다.
            timer.Start();
        }

        /// <summary>
        /// Tests are ordered top, then left, then right, so a form touching two edges docks to the
        /// first one that matches. Status is Pre_docking while the cursor is over the form and
        /// Docking otherwise.
        /// </summary>
        private void getdockside()
        {
            // 위쪽 붙이기
            if (!(form.Top > 0))
            {
                dockside = AnchorStyles.Top;
                // 마우스가 폼 영역에 들어왔나 확인하기
                if (form.Bounds.Contains(Cursor.Position))
                    status = Pre_docking;
                else
                    status = Docking;

            }
            // 왼쪽 붙이기
            else if (!(form.Left > 0))
            {
                dockside = AnchorStyles.Left;
                // 마우스가 폼 영역에 들어왔나 확인하기
                if (form.Bounds.Contains(Cursor.Position))
                    status = Pre_docking;
                else
                    status = Docking;
            }
            // 오른쪽 붙이기
            else if (!(form.Left < Screen.PrimaryScreen.Bounds.Width - form.Width))
            {
                dockside = AnchorStyles.Right;
                // 마우스가 폼 영역에 들어왔나 확인하기
                if (form.Bounds.Contains(Cursor.Position))
                    status = Pre_docking;
                else
                    status = Docking;
            }
            // 아무곳도 안붙이기
            else
            {
                dockside = AnchorStyles.None;
                status = OFF;
            }
        }

        public void dong()
        {
            // 종료 여부 판단하기
            if ((form != null) && (this == null || !IsOrg))
            {
                return;
            }

            if (form.WindowState != FormWindowState.Minimized)
            {
                // 사용자가 마우스를 폼에 갖다 대었을 때
                if (form.Bounds.Contains(Cursor.Position))
                {
                    // 화면에서 사라졌다가 다시 나타날 때
                    switch (dockside)
                    {
                        #region Top Docking On
                        case AnchorStyles.Top:
                            // docking On 상태인가
                            if (status == Docking)
                            {
                                // Brings a top-docked form back down to Y = 0 when the pointer
                                // enters its visible strip.
                                form.Location = new Point(form.Location.X, 0);
                            }

                            break;
                        #endregion

                        #region Right Docking On
                        case AnchorStyles.Right:
                            // docking On 상태인가
                            if (status == Docking)
                            {
                                // 붙도록 한다
                                form.Location = new Point(Screen.PrimaryScreen.Bounds.Width - form.Width, 1);
                            }
                            // 붙어 있는 상태가 아닐 때 
                            if (!(form.Left >= Screen.PrimaryScreen.Bounds.Width - form.Width))
                            {
                                // 처음 상태가 OFF 인 상태에서 사용자가 폼을 키우는가
                                if (IsOrg && status == OFF)
                                {
                                    // 변경이 되었는가
                                    if (!(form.Bounds.Width == lastBoard.Width && form.Bounds.Height == lastBoard.Height))
                                    {
                                        // 그대로 하기
                                        form.Size = new Size(lastBoard.Width, lastBoard.Height);
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region left Docking On
                        case AnchorStyles.Left:
                            // docking On 상태인가
                            if (status == Docking)
                                form.Location = new Point(0, 1);

                            break;
                        #endregion
                    }

                }
                // 사용자가 마우스를 폼 영역에서 벗어났을 때
                else
                {
                    switch (dockside)
                    {
                        #region Top Docking OFF
                        case AnchorStyles.Top:
                            // 높이에서 4를 뺀 만큼 위로 올려 가장자리만 보이게 한다
                            form.Location = new Point(form.Location.X, (form.Height - 4) * -1);
                            break;
                        #endregion

                        #region Right Docking OFF
                        case AnchorStyles.Right:
                            // 높이를 전체 화면을 다 차지하게 한다
                            form.Size = new Size(form.Width, Screen.PrimaryScreen.WorkingArea.Height);
                            // 가장자리 4픽셀만 보이게 한다 => 1은 깜빡거리지 않게 하려고
                            form.Location = new Point(Screen.PrimaryScreen.Bounds.Width - 4, 1);
                            break;
                        #endregion

                        #region Left Docking OFF
                        case AnchorStyles.Left:
                            form.Size = new Size(form.Width, Screen.PrimaryScreen.WorkingArea.Height);
                            // For example, a 250 px wide form moves to X = -246. Y is 1 for
                            // the same reason as on the right side.
                            form.Location = new Point((form.Width - 4) * -1, 1);
                            break;
                        #endregion

                        #region None
                        case AnchorStyles.None:
                            // 처음 상태가 OFF 인 상태에서 사용자가 폼을 키우는가
                            if (IsOrg && status == OFF)
                            {
                                // 변경이 되었는가
                                if (!(form.Bounds.Width == lastBoard.Width && form.Bounds.Height == lastBoard.Height))
                                {
                                    // 그대로 하기
                                    form.Size = new Size(lastBoard.Width, lastBoard.Height);
                                }
                            }
                            break;
                        #endregion

                        #region 보류중
                        case AnchorStyles.Bottom:
                            break;

                        case AnchorStyles.Bottom | AnchorStyles.Top:
                            break;
                        #endregion
                    }

                }
            }
        }

        /// <summary>
        /// 폼의 이동을 체크 하고 자동 붙이기 할 폼의 출력을 결정한다
        /// </summary>
        private void form_LocationChanged(object sender, EventArgs e)
        {
            // Docking Style을 모니터링 한다
            getdockside();

            // 원래 상태를 모니터링 한다
            if (!IsOrg)
            {
                // The first LocationChanged records the bounds that later restores return to.
                lastBoard = form.Bounds;
                IsOrg = true;
            }
        }

        /// <summary>
        /// 폼의 크기가 변경되었는지 체크한다
        /// </summary>
        private void form_SizeChanged(object sender, EventArgs e)
        {
            // docking off 상태이고 원래 상태일 때만 모니터링 한다!!
            if (!(!IsOrg || status != OFF))
            {
                lastBoard = form.Bounds;
            }
        }

        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the polling when the form closes.
            timer.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.form.Load += new System.EventHandler(this.form_Load);
            this.form.FormClosed += new FormClosedEventHandler(form_FormClosed);
            this.form.SizeChanged += new System.EventHandler(this.form_SizeChanged);
            this.form.LocationChanged += new System.EventHandler(this.form_LocationChanged);
            this.timer.Tick += delegate { dong(); };
        }
    }
}
