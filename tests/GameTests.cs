/*
 * Drives the two-player game form without showing it. The form's own timer is stopped, and the
 * tests call its tick handler, key handler and paint handler by reflection. Results are read from
 * its private fields and from pixels of a painted bitmap. xUnit builds a new instance of the class
 * for each test and disposes it afterwards, so each test starts with a fresh form. Key presses go
 * straight to OnKeyDown and no key release is ever sent.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApp1.Tests
{
    public class GameTests : IDisposable
    {
        /// <summary>
        /// These are the colors the tests expect where a ship and a shot are drawn, compared as
        /// packed ARGB integers.
        /// </summary>
        static readonly int Ship = Color.FromArgb(200, 200, 200).ToArgb();
        static readonly int Shot = Color.FromArgb(255, 220, 0).ToArgb();

        readonly twoplayer game = new twoplayer();
        readonly player player1;
        readonly player player2;

        public GameTests()
        {
            // The game's own timer is stopped, so only the test's ticks move it.
            Forms.Get<Timer>(game, "timer").Stop();
            player1 = Forms.Get<player>(game, "player1");
            player2 = Forms.Get<player>(game, "player2");
        }

        public void Dispose()
        {
            game.Dispose();
        }

        void Tick(int times = 1)
        {
            // Each call runs the form's tick handler once, synchronously, in place of the stopped
            // timer.
            for (int i = 0; i < times; i++) Forms.Call(game, "Timer_Tick", game, EventArgs.Empty);
        }

        void Key(Keys key)
        {
            Forms.Call(game, "OnKeyDown", new KeyEventArgs(key));
        }

        int Shots(string list)
        {
            return Forms.Get<ICollection>(game, list).Count;
        }

        Bitmap Paint()
        {
            // A new 500 by 700 bitmap starts fully transparent, so an alpha of zero later means
            // nothing was painted at that pixel.
            var bitmap = new Bitmap(500, 700);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                Forms.Call(game, "OnPaint", new PaintEventArgs(graphics, new Rectangle(0, 0, 500, 700)));
            }
            return bitmap;
        }

        [Fact]
        public void ShipsEnergyAndBarsAreDrawn()
        {
            Tick(120);
            // Energy is expected to start at zero and gain one per tick.
            Assert.Equal(120, player1.energy);
            Assert.Equal(120, player2.energy);
            var picture = Paint();
            // Player 1's ship is near the bottom and player 2's near the top, both centred around
            // x 250.
            Assert.Equal(Ship, picture.GetPixel(250, 600).ToArgb());
            Assert.Equal(Ship, picture.GetPixel(250, 100).ToArgb());
            // Two squares for 120 energy, on a bar 120 pixels long: player 1's from the left at the
            // bottom, player 2's from the right at the top.
            Assert.Equal(Color.FromArgb(0, 103, 172).ToArgb(), picture.GetPixel(70, 680).ToArgb());
            Assert.Equal(0, picture.GetPixel(130, 680).A);
            Assert.Equal(Color.FromArgb(237, 26, 61).ToArgb(), picture.GetPixel(420, 20).ToArgb());
            Assert.Equal(0, picture.GetPixel(370, 20).A);

            // 499 plus two ticks gives 500, not 501, so energy is expected to stop at 500.
            player1.energy = 499;
            Tick(2);
            Assert.Equal(500, player1.energy);
        }

        [Fact]
        public void KeysMovePlayersWithinTheirBounds()
        {
            Key(Keys.A);
            Key(Keys.L);
            Tick();
            // A held key moves its player 3 pixels per tick. One tick left from 220 gives 217 for
            // player 1, and one tick right gives 223 for player 2.
            Assert.Equal(217, player1.x);
            Assert.Equal(223, player2.x);
            Key(Keys.D);
            Key(Keys.J);
            Tick(2);
            // The opposite key reverses the direction rather than stopping it: two ticks right
            // from 217 give 223.
            Assert.Equal(223, player1.x);
            Assert.Equal(217, player2.x);

            // Both players are still moving toward an edge (player 1 right, player 2 left), and
            // the test expects neither to move past it.
            player1.x = 445;
            player2.x = 2;
            Tick();
            Assert.Equal(445, player1.x);
            Assert.Equal(2, player2.x);
        }

        [Fact]
        public void ShotsCostFiftyEnergyAndNeedMoreThanFifty()
        {
            player1.energy = 200;
            Key(Keys.Q);
            Assert.Equal(150, player1.energy);
            // Q is ignored until about 50 ms have passed.
            Key(Keys.Q);
            Assert.Equal(1, Shots("normalballs1"));
            // shot1Ok only turns true while messages are pumped, so the loop waits on it before
            // the next Q.
            Forms.PumpUntil(() => Forms.Get<bool>(game, "shot1Ok"));
            Key(Keys.Q);
            Assert.Equal(2, Shots("normalballs1"));

            player2.energy = 100;
            Key(Keys.U);
            // A 50 cost leaves 50, which is not more than fifty, so the second U adds no shot.
            Assert.Equal(50, player2.energy);
            Key(Keys.U);
            Assert.Equal(1, Shots("normalballs2"));

            // Player 1's shots start at y=560 and go up; player 2's start at y=80 and go down.
            Tick(13);
            // After 13 ticks, player 1's shots are expected at y 500 and player 2's at y 150.
            var picture = Paint();
            Assert.Equal(Shot, picture.GetPixel(250, 500).ToArgb());
            Assert.Equal(Shot, picture.GetPixel(250, 150).ToArgb());

            player1.energy = 50;
            // With exactly 50 energy and the delay passed, Q still adds no shot.
            Forms.PumpUntil(() => Forms.Get<bool>(game, "shot1Ok"));
            Key(Keys.Q);
            Assert.Equal(2, Shots("normalballs1"));
        }

        [Fact]
        public void ShotThatMeetsTheOtherShipRemovesItAndTheShip()
        {
            player2.energy = 100;
            Key(Keys.U);
            // In 100 ticks player 2's shot reaches player 1's ship, and the hit also removes the
            // shot from its list.
            Tick(100);
            Assert.True(player1.IsDead);
            Assert.Equal(0, Shots("normalballs2"));

            player1.energy = 100;
            // Player 1 is expected to still fire after being marked dead.
            Key(Keys.Q);
            Tick(100);
            Assert.True(player2.IsDead);
            Assert.Equal(0, Shots("normalballs1"));
            var picture = Paint();
            // Neither dead ship is drawn.
            Assert.Equal(0, picture.GetPixel(250, 600).A);
            Assert.Equal(0, picture.GetPixel(250, 100).A);
        }

        [Fact]
        public void ShotsThatLeaveTheAreaAreDropped()
        {
            player1.energy = 100;
            player2.energy = 100;
            // Ships at x 0 and 400 are far apart, so the shots pass beside them, and 130 ticks
            // carry both shots out of the area.
            player1.x = 0;
            player2.x = 400;
            Key(Keys.Q);
            Key(Keys.U);
            Tick(130);
            Assert.Equal(0, Shots("normalballs1"));
            Assert.Equal(0, Shots("normalballs2"));
            Assert.False(player1.IsDead || player2.IsDead);
        }
    }
}
