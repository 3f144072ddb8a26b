/*
 * Fills a World from level XML and adds items either to the level itself or to the cell currently
 * open in the document. Load walks the XML with an XmlReader. A Cell element creates a World with
 * its own bounds and adds it with AddCell, and a Brick element becomes a Brick routed through
 * AddItem. The closing Cell tag clears the open cell, so later bricks go back to the level. The
 * cell field is the shared state that links Load and AddItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.IO;
using System.Xml;
using Physics;

namespace OnlineGame
{
	//Handle all aspects of a level object
	public class Level : World
	{
		Canvas canvas;
		Game game;

        private World cell = null;
        WorldItem dummy = null;
		WorldItem item = null;

		public Level(Canvas canvas, Game game)
		{
			this.game = game;
			this.canvas = canvas;

            
		}
		
		//update the level
		public override void OnRender()
		{

		}

		//initialise
		public void Init()
		{

			
			

		}

		//destructor
		public override void OnDestroy()
		{


		}

        /// <summary>
        /// Ornaments go to the ornament list and every other kind to the static list. The lists
        /// used are those of the open cell when there is one, and of the level otherwise.
        /// </summary>
        public void AddItem(WorldItem item)
		{

            if (item.Obj != WorldObj.ornament)
            {
                if (cell == null)
                    AddStaticObj(item);
                else
                    cell.AddStaticObj(item);
            }
            else
            {
                if (cell == null)
                    AddOrnamentObj(item);
                else
                    cell.AddOrnamentObj(item);
            }
		}
		
		//loads level data from xml...
		public virtual string Load(string world_xml)
		{
			// Each call first adds a placeholder AABB at (10,10) to the level's static list; every
			// new cell below also gets one static and one ornament placeholder.
			dummy = CreateObj(WorldObj.aabb);
            dummy.pos.x = 10;
            dummy.pos.y = 10;
			dummy.XW = 10;
			dummy.YW = 10;
            AddStaticObj(dummy);
			
            int count = 0;
			
			// Any exception, such as a non-numeric attribute rejected by Convert, ends parsing and
			// returns the exception text instead of a count. Items added before the exception stay
			// in the world.
			try
			{
	            StringReader xmlText = new StringReader(world_xml);
	            XmlReader reader = XmlReader.Create(xmlText);
	            while (reader.Read())
	            {
	                switch (reader.NodeType)
	                {
	                    case XmlNodeType.Element: // The node is an element.
	                        if(reader.Name == "Cell")
	                        {
                                cell = new World();
	                            int _width = 0, _height = 0;
	                            // Attributes may come in any order. Width and height are collected
	                            // first and turned into Xmax and Ymax afterwards, so posx 100 with
	                            // width 200 gives Xmax 300. freeze becomes true for any value
	                            // above 0.
	                            while (reader.MoveToNextAttribute()) // Read the attributes.
	                            {
	                                if(reader.Name == "posx")
	                                    cell.Xmin = Convert.ToInt32(reader.Value);
                                    if (reader.Name == "freeze")
                                    {
                                        if (Convert.ToInt32(reader.Value) <= 0)
                                            cell.freeze = false;
                                        else
                                            cell.freeze = true;
                                    }
	                                if(reader.Name == "posy")
	                                    cell.Ymin = Convert.ToInt32(reader.Value);
	                                if(reader.Name == "width")
	                                    _width = Convert.ToInt32(reader.Value);
	                                if(reader.Name == "height")
	                                    _height = Convert.ToInt32(reader.Value);
	                            }
	                            cell.Xmax = cell.Xmin + _width;
	                            cell.Ymax = cell.Ymin + _height;

                                dummy = CreateObj(WorldObj.aabb);
                                dummy.pos.x = 10;
                                dummy.pos.y = 10;
                                dummy.XW = 10;
                                dummy.YW = 10;
                                cell.AddStaticObj(dummy);

                                dummy = CreateObj(WorldObj.aabb);
                                dummy.pos.x = 10;
                                dummy.pos.y = 10;
                                dummy.XW = 10;
                                dummy.YW = 10;
                                cell.AddOrnamentObj(dummy);

	                            AddCell(cell);
	                        }
	                        if(reader.Name == "Brick")
	                        {
	                            count++;
	                            item = new Brick(canvas, this, game);
	                            int _skin = -1;
	                            while (reader.MoveToNextAttribute()) // Read the attributes.
	                            {
	                                if(reader.Name == "posx")
	                                    item.pos.x = Convert.ToDouble(reader.Value);
	                                if(reader.Name == "posy")
	                                    item.pos.y = Convert.ToDouble(reader.Value);
	                                // XW and YW receive half the given size, so width 40 and
	                                // height 20 give 20 and 10.
	                                if(reader.Name == "width")
	                                    item.XW = Convert.ToDouble(reader.Value)/2;
	                                if(reader.Name == "height")
	                                    item.YW = Convert.ToDouble(reader.Value)/2;
	                                if(reader.Name == "skin")
	                                {
	                                	_skin = Convert.ToInt32(reader.Value);
	                                }
	                            }
	                            // A missing skin gives Life 1; otherwise the skin number becomes
	                            // Life unchanged.
	                            if(_skin == -1)
	                                item.Life = 1;
	                            else
	                            	item.Life = _skin;
	                            AddItem(item);
	                        }
	                        // Ornament elements are read but add nothing.
	                        if(reader.Name == "Ornament")
	                        {
	                        	
	                        }
	                        break;
	                    case XmlNodeType.Text: // Display the text in each element.
	                        break;
	                    case XmlNodeType.EndElement: //Display the end of the element.
	                        // Only a closing Cell tag resets the open cell.
	                        if(reader.Name == "Cell")
	                        {
	                        	cell = null;
	                        }
	                        break;
	                }
	            }
            } 
            catch (Exception ex) {
            	return ex.ToString();
            }
			// On success the result is the number of Brick elements read, as text.
			return count.ToString();
		}
	}
}
