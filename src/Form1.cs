/*
 * A two-player shooting game runs on a fixed 500x700 black form. A 16 ms timer drives each frame:
 * it refills both players' energy up to 500, moves the ships from key-held flags, advances the
 * shots, tests hits and repaints. Key presses set those movement flags or spend 50 energy on a
 * shot. Player 1's shots rise from the bottom ship and player 2's fall from the top ship. A hit
 * marks the struck player dead, which hides its ship, and shots that leave the field are pruned
 * from their lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;

namespace WindowsFormsApp1
{
    public class twoplayer : Form
    {
        /// <summary>
        /// Gate for player 1's fire key: it is cleared on firing and set again by waitTime about 50
        /// ms later, so the key cannot fire twice within that window.
        /// </summary>
        private Boolean shot1Ok = true;

        private Timer timer = new Timer();
        Bitmap p1 = null;
        Bitmap p2 = null;
        Bitmap normalballsBitmap = null;
        player player1 = null;
        player player2 = null;
        int TickCount = 0;
        List<normalball> normalballs1 = new List<normalball>();
        List<normalball> normalballs2 = new List<normalball>();
        public String DataStr
        {
            get; set;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        public twoplayer()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            GetBitmaps();
            InitTimer();
            player1 = new player(p1,true);
            player2 = new player(p2,false);
        }
        private void GetBitmaps()//外部からビットマップ取得
        {
            p1 = Properties.Resources.着陸船;
            p2 = Properties.Resources.着陸船;
            p2.RotateFlip(RotateFlipType.Rotate180FlipX);
            normalballsBitmap = Properties.Resources.shot;
        }

        private void InitTimer()
        {
            // All per-tick amounts in this class are counted in ticks of this interval: 3 px ship
            // steps, 5 px shot steps and 1 energy point.
            timer.Interval = 16;
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            TickCount++;
            // Energy climbs one point per tick to a cap of 500, so an empty bar nominally refills
            // in 500 ticks, about 8 seconds. Each shot costs 50, so a full bar pays for 10 shots.
            if(player1.energy<500 )player1.energy++;
            if(player2.energy<500 )player2.energy++;
            player1.move();
            player2.move();
            // Shots move before HitJudge, so hits are tested on the positions that this frame's
            // repaint will show.
            moveshots();
            HitJudge();
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Shots are painted first, so ships and energy bars cover them where they overlap.
            foreach(normalball n in normalballs1)n.draw(e.Graphics);
            foreach (normalball n in normalballs2) n.draw(e.Graphics);
            player1.Draw(e.Graphics);
            player2.Draw(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Pressing one direction clears the opposite flag, so the last key pressed wins. The flag
        /// stays set until OnKeyUp clears it, and player.move reads it on every tick.
        /// </summary>
        protected override async void OnKeyDown(KeyEventArgs e) //キーが押されました
        {
            //player
            if (e.KeyCode == Keys.A) { player1.MoveR = false; player1.MoveL = true; }
            if (e.KeyCode == Keys.D) {player1.MoveL = false; player1.MoveR = true;}
            if (e.KeyCode == Keys.J) { player2.MoveR = false; player2.MoveL = true; }
            if (e.KeyCode == Keys.L) { player2.MoveL = false; player2.MoveR = true; }
            if (e.KeyCode == Keys.Q && shot1Ok)
            {
                
                // Firing needs strictly more than 50 energy, so a bar at exactly 50 cannot fire
                // even though a shot costs 50.
                if (player1.energy > 50)
                {
                    shot1();
                        
                        shot1Ok = false;
                        // waitTime is not awaited, so this handler returns at once while the delay
                        // runs. The continuation resumes on the UI thread through the form's
                        // synchronization context.
                        waitTime(50, shot1Ok);
                        
                }
            }
            if (e.KeyCode == Keys.U)
            {
                // Player 2's fire key has only the energy check, with no gate like shot1Ok.
                if(player2.energy>50)shot2();
                
            }

            base.OnKeyDown(e);
        }
        /// <summary>
        /// Each release clears only its own flag. For example, after pressing A then D, MoveL is
        /// already false, so releasing D stops the ship even while A is still held.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e) //キーが離されました
        {
            if (e.KeyCode == Keys.A) player1.MoveL = false;
            if (e.KeyCode == Keys.D) player1.MoveR = false;
            if (e.KeyCode == Keys.J) player2.MoveL = false;
            if (e.KeyCode == Keys.L) player2.MoveR = false;
            base.OnKeyUp(e);
        }
        private async Task waitTime(int time,bool b)
        {
            await Task.Delay(time);
            shot1Ok = true;

        }
        private void shot1()
        {
            player1.energy -= 50;
            // Centers the shot on the ship. For example, a ship at x 200 with a 60-px bitmap and a
            // 16-px shot bitmap gives 200 + 30 - 8 = 222. The shot starts at the ship's top edge.
            int Startx = player1.x+ p1.Width/2 - normalballsBitmap.Width / 2;
            // The constructor takes h before w. Both are 15 here, so the hit box is 15x15 whatever
            // the shot bitmap's size.
            normalballs1.Add(new normalball(normalballsBitmap, Startx, player1.y, 0, -5, 15, 15));
        }
        private void shot2()
        {
            player2.energy -= 50;
            int Startx = player2.x + p2.Width / 2 - normalballsBitmap.Width / 2;
            // Starts at the top edge of player 2's ship and moves down 5 px per tick. HitJudge
            // tests these shots only against player 1.
            normalballs2.Add(new normalball(normalballsBitmap, Startx, player2.y, 0, 5, 15, 15));
        }
        private void moveshots()
        {   
            foreach (normalball nb in normalballs1)
            {
                nb.move();
            }
            foreach (normalball nb in normalballs2)
            {
                nb.move();
            }
        }
        /// <summary>
        /// Edges that merely meet count as a hit, because only strict less-than rejects.
        /// Rectangle.Right is X + Width, so a box at x 85 with width 15 has Right 100 and still
        /// hits a box whose Left is 100.
        /// </summary>
        private bool IsHit(Rectangle rect1, Rectangle rect2)
        {
            if (rect1.Right < rect2.Left) return false;
            if (rect1.Bottom < rect2.Top) return false;
            if (rect2.Right < rect1.Left) return false;
            if (rect2.Bottom < rect1.Top) return false;
            return true;
        }
        private bool IsHit(player player, normalball normalball)
        {
            var r1 = new Rectangle(player.x, player.y, player.Bitmap.Width, player.Bitmap.Height);
            // Shot coordinates are truncated to int for the test.
            var r2 = new Rectangle((int)normalball.x, (int)normalball.y, (int)normalball.w, (int)normalball.h);
            return IsHit(r1, r2);
        }

        /// <summary>
        /// For each side, the first of the shooter's shots that overlaps the opposing ship is
        /// removed and that player is marked dead. Then shots that normalball.move flagged as out
        /// of the field are filtered out.
        /// </summary>
        private void HitJudge()
        {
            // Once player 2 is dead, the method returns here, before player 1's check.
            if (player2.IsDead) return;
            //player1のエネルギーのあたり判定を確認
            normalball playerEnergyHit = normalballs1.FirstOrDefault(x => IsHit(player2, x));
            if (playerEnergyHit != null)
            {
                normalballs1.Remove(playerEnergyHit);
                player2.IsDead = true;
            }
            // Builds a new list without the flagged shots and reassigns the field, so later ticks
            // and OnPaint see only the live shots.
            normalballs1 = normalballs1.Where(x => !x.IsDead).ToList();

            if (player1.IsDead) return;
            normalball playerEnergyHit2 = normalballs2.FirstOrDefault(x => IsHit(player1, x));
            if (playerEnergyHit2 != null)
            {
                normalballs2.Remove(playerEnergyHit2);
                player1.IsDead = true;
            }
            normalballs2 = normalballs2.Where(x => !x.IsDead).ToList();
        }






        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // twoplayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(500, 700);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "twoplayer";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "着陸ゲーム";
            this.ResumeLayout(false);

        }
    }
    /// <summary>
    /// Holds one ship's position, movement flags, energy and dead flag. P1 selects the bottom
    /// layout, with the ship near the bottom and the bar along the bottom edge, and otherwise the
    /// top layout.
    /// </summary>
    public class player
    {
        public bool P1;
        public double energy { get; set; } = 0;
        public Bitmap Bitmap { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public bool IsDead { get; set; }

        public bool MoveL = false;
        public bool MoveR = false;

        public player(Bitmap bitmap,bool p_1)
        {
            Bitmap = bitmap;
            // Centers the ship across the 500-px client width.
            x = (500 - Bitmap.Width) / 2;
            // Player 1's top edge sits at y 560, and player 2's bottom edge at y 140.
            y = p_1 ? 560 : 140 - Bitmap.Height;
            IsDead = false;
            P1 = p_1;
        }

        public void move()
        {
            if (MoveR)
            {
                // Keeps the right edge at 499 or less after a step of 3.
                if (x + Bitmap.Width + 3 < 500)
                {
                    x += 3;
                }
            }
            if (MoveL)
            {
                // Stops once x is 3 or less. Stepping from x 4 lands on 1, so x never drops below
                // 1 from a positive start.
                if (x > 3)
                {
                    x -= 3;
                }
            }
        }
        public void Draw(Graphics graphics)
        {
            // Brushes are created on every call and disposed at the end of it.
            Brush back = new SolidBrush(Color.FromArgb(120, 237, 26, 61)); 
            Brush back2 = new SolidBrush(Color.FromArgb(120, 0, 103, 172));
            Brush normalball = new SolidBrush(Color.FromArgb(255, 237, 26, 61));
            Brush normalball2 = new SolidBrush(Color.FromArgb(255, 0, 103, 172));

            // The bar is 41 px tall and as wide as the energy value, so it spans the whole 500-px
            // width when full. Player 1's grows from the left in the strip y 659 to 700, and
            // player 2's grows from the right edge in the strip y 0 to 41.
            graphics.FillRectangle(P1?back2:back,P1?0f:500f-(float)energy, P1 ? 659 : 0, (float)energy, 41);
            // Draws one opaque 41-px square per full 50 energy, up to 10. Energy 130, for example,
            // gives 2 squares. Player 1's squares step 49.2 px right from x 8.2, and player 2's
            // step left from x 450.8, ending at x 8.0.
            for (int i = 0; i < (int)(energy/50); i++)
            {

                graphics.FillRectangle(P1 ? normalball2 : normalball, P1 ? (float)(8.2 + 49.2*i) : (float)(450.8 - 49.2 * i) , P1 ? 659 : 0, 41, 41);
            }
            // A dead ship is hidden, but its energy bar is still drawn.
            if (!IsDead) {
                graphics.DrawImage(Bitmap,new Point(x, y));
            }
            back.Dispose(); back2.Dispose(); normalball.Dispose(); normalball2.Dispose();
        }

    }
    /// <summary>
    /// A shot that moves at a constant velocity each tick and carries a w by h hit box.
    /// </summary>
    class normalball
    {
        public Bitmap Bitmap { get; set; }
        public double x { get; set; }
        public double y { get; set; }
        public double vx { get; set; }
        public double vy { get; set; }
        public double w { get; set; }
        public double h { get; set; }
        public bool IsDead { get; set; }

        /// <summary>
        /// Note the parameter order: h comes before w.
        /// </summary>
        public normalball(Bitmap bitmap, int Startx, int Starty, double Vx, double Vy, double h, double w)
        {
            Bitmap = bitmap;
            x = Startx;
            y = Starty;
            this.h = h;
            this.w = w;
            vx = Vx;
            vy = Vy;

        }
        public void draw(Graphics graphics)
        {
            if (!IsDead)
            {
                graphics.DrawImage(Bitmap, new Point((int)x, (int)y));
            }
        }
        public void move()
        {
            x += vx;
            y += vy;
            // Flags the shot once it lies fully outside the 500x700 field. For example, a shot
            // rising 5 px per tick from y 560 with h 15 is flagged when y drops below -15, after
            // 116 ticks.
            if (x + w < 0 || 500 < x || y + h < 0 || 700 < y)
            {
                IsDead = true;
            }
        }
    }
}
