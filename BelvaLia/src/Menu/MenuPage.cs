/*
 * Represents a menu page as a sprite holding one texture per sub-page, plus the list of those
 * sub-pages. AddSubPage adds both at once, which keeps texture index and sub-page index aligned
 * for selection. InitVisualization recurses through the whole sub-page tree, while Update and Draw
 * act only on this page's sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BelvaLia.Menu
{
    public class MenuPage
    {
        private SpriteAnimationModule m_menuSprite;
        private List<MenuPage> m_subPageList;
        private int m_selectedSubPage;

        private MenuPage previousPage;

        public MenuPage()
        {
            m_menuSprite = new SpriteAnimationModule();
            m_subPageList = new List<MenuPage>();
        }

        public void AddSubPage( MenuPage subPage, string subPageSelectedTexture, ContentManager contentManager )
        {
            m_menuSprite.AddTexture(subPageSelectedTexture, contentManager);
            m_subPageList.Add(subPage);
        }

        private void SelectSubPage( int index )
        {
            // Indices at or above Count leave both the selection and the shown texture unchanged.
            if (index < m_subPageList.Count)
            {
                m_selectedSubPage = index;
                m_menuSprite.SelectTexture(index);
            }
        }

        /// <summary>
        /// Returns the page itself; being virtual, derived pages can return a different MenuPage.
        /// </summary>
        public virtual MenuPage Update( GameTime time )
        {
            m_menuSprite.Update(time);
            return this;
        }

        public void InitVisualization( GraphicsDeviceManager graphics )
        {
            m_menuSprite.InitVisualization(graphics);
            foreach ( MenuPage subPage in m_subPageList)
                subPage.InitVisualization(graphics);
        }

        public void Draw( GraphicsDeviceManager graphics )
        {
            m_menuSprite.Draw(graphics);
        }
    }
}
