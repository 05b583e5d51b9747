/*
 * Checks library pieces one at a time: the random walk's range, menu and animation drawing,
 * triggers, the Active switch on modifiers and modules, and GreaterCondition. The drawing checks
 * still start a Game1 for its graphics device and content.
 */
using System;
using Microsoft.Xna.Framework;
using BelvaLia;
using BelvaLia.Menu;
using Xunit;

namespace bullets.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// An int-valued Property, so GreaterCondition can be tried with a type other than float.
        /// </summary>
        private class IntProperty : Property
        {
            public int Value;
            public override object GetValue() { return Value; }
            public override void SetValue(object v) { Value = (int)v; }
        }

        [Fact]
        public void LinearGrammerModifier_example_stays_within_0_and_1()
        {
            LGModPar parameters = new LGModPar();
            parameters.InitDefault();
            LinearGrammerModifier m = new LinearGrammerModifier();
            m.SetRandomParameter(parameters);
            for (int i = 0; i < 20000; i++)
            {
                m.Update();
                // Every one of the 20000 steps is checked, not only the last.
                Assert.InRange(m.GetValue(), 0.0f, 1.0f);
            }
        }

        [Fact]
        public void MenuPage_shows_the_first_sub_page_texture()
        {
            Game1 game = Play.Start();
            MenuPage menu = new MenuPage();
            menu.AddSubPage(new MenuPage(), "startPage", game.Content);
            menu.AddSubPage(new MenuPage(), "dystopia", game.Content);
            menu.InitVisualization(game.Graphics);

            // With no input, Update hands back the page itself.
            Assert.Same(menu, menu.Update(Play.Ms(16)));
            Color[,] screen = Play.Render(game, () => menu.Draw(game.Graphics));
            // Pixels near the top-left and bottom-right corners of the 1280×1024 screen both
            // match. So the first sub-page's texture fills the screen.
            Assert.Equal(Play.ColorOf(game, "startPage"), screen[10, 10]);
            Assert.Equal(Play.ColorOf(game, "startPage"), screen[1270, 1014]);
        }

        [Fact]
        public void Looping_animation_steps_and_wraps_to_its_first_frame()
        {
            Game1 game = Play.Start();
            // The parameterless constructor makes a looping animation. With no Dynob, each frame
            // is drawn over the whole viewport.
            SpriteAnimationModule animation = new SpriteAnimationModule();
            animation.InitVisualization(game.Graphics);
            animation.AddTexture("explosion-1", game.Content);
            animation.AddTexture("explosion-2", game.Content);
            animation.AddTexture("explosion-3", game.Content);

            // Exactly 100 ms is one frame time, so frame 0 steps to frame 1, explosion-2.
            animation.Update(Play.Ms(100));
            Assert.Equal(Play.ColorOf(game, "explosion-2"), Play.Render(game, () => animation.Draw(game.Graphics))[10, 10]);
            // 200 ms makes two steps: one to the last frame and one back to the first. A looping
            // animation stays active throughout.
            animation.Update(Play.Ms(200));
            Assert.True(animation.Active);
            Assert.Equal(Play.ColorOf(game, "explosion-1"), Play.Render(game, () => animation.Draw(game.Graphics))[10, 10]);
        }

        [Fact]
        public void Trigger_runs_its_actions_only_while_its_condition_holds()
        {
            Dynob dynob = new Dynob();
            BoolProperty armed = new BoolProperty();
            armed.Name = "armed";
            dynob.AddProperty(armed);
            Trigger trigger = new Trigger();
            trigger.SetCondition(new BoolCondition(armed));
            // The value is a boxed true, which the cast in BoolProperty.SetValue accepts.
            trigger.AddAction(new SetPropertyAction(dynob.GetPropertyByName("dead"), true));
            dynob.AddTrigger(trigger);
            dynob.Initialize();

            // The action runs on every update while armed holds, not just once. Dead set back to
            // false is set again on the next update, and only clearing armed leaves it false.
            dynob.UpdateValue(Play.Ms(16));
            Assert.False(dynob.Dead);
            armed.Value = true;
            dynob.UpdateValue(Play.Ms(16));
            Assert.True(dynob.Dead);
            dynob.Dead = false;
            dynob.UpdateValue(Play.Ms(16));
            Assert.True(dynob.Dead);
            armed.Value = false;
            dynob.Dead = false;
            dynob.UpdateValue(Play.Ms(16));
            Assert.False(dynob.Dead);
        }

        [Fact]
        public void Inactive_modifiers_and_modules_are_not_updated()
        {
            Dynob dynob = new Dynob();
            FloatProperty speed = new FloatProperty();
            speed.Name = "speed";
            speed.Value = 1.0f;
            dynob.AddProperty(speed);
            FloatProperty angle = new FloatProperty();
            angle.Name = "angle";
            dynob.AddProperty(angle);
            FloatProperty shootInterval = new FloatProperty();
            shootInterval.Name = "shootInterval";
            shootInterval.Value = 10.0f;
            // An interval of 10 ms is shorter than one 20 ms update, so the shooter fires on its
            // first active update.
            dynob.AddProperty(shootInterval);
            // The test expects one active 20 ms update to move angle from 0 to 20.
            FloatModifier turn = new FloatModifier("angle");
            dynob.AddModifier(turn);
            ShootModule shooter = new ShootModule();
            dynob.AddModule(shooter);
            dynob.Initialize();

            turn.Active = false;
            shooter.Active = false;
            // Neither is updated while inactive. Angle stays 0, and the shooter's elapsed time
            // does not grow.
            dynob.UpdateValue(Play.Ms(20));
            Assert.Equal(0.0f, angle.Value);
            Assert.False(shooter.Shoot);

            turn.Active = true;
            shooter.Active = true;
            dynob.UpdateValue(Play.Ms(20));
            Assert.Equal(20.0f, angle.Value);
            Assert.True(shooter.Shoot);
        }

        [Fact]
        public void GreaterCondition_compares_floats_or_ints_and_refuses_mixed_types()
        {
            FloatProperty three = new FloatProperty();
            three.Value = 3.0f;
            FloatProperty five = new FloatProperty();
            five.Value = 5.0f;
            Assert.True(new GreaterCondition(five, three).CheckCondition());
            Assert.False(new GreaterCondition(three, five).CheckCondition());
            // Equal values give false, so the comparison is strict.
            Assert.False(new GreaterCondition(three, three).CheckCondition());

            IntProperty two = new IntProperty();
            two.Value = 2;
            IntProperty one = new IntProperty();
            one.Value = 1;
            Assert.True(new GreaterCondition(two, one).CheckCondition());

            // Assert.Throws matches the exact type, so the constructor must throw Exception
            // itself, not a subclass.
            Assert.Throws<Exception>(() => new GreaterCondition(three, new BoolProperty()));
        }
    }
}
