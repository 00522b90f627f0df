/*
 * Scatters 2D tree and grass billboards over a rectangle by sampling alpha in position-map
 * textures, and shows each one only while the camera is near. Awake checks the inspector setup,
 * keeps one set of child templates and destroys the rest, and computes the spans of the area.
 * Start draws random points until MAX_2D_TREES and MAX_2D_GRASS points fall on pixels with
 * non-zero alpha, and stores a position, scale and variant for each. Update then clones a template
 * for every plant within view distance and destroys the clone once the plant is out of range. It
 * also turns the trees to the camera's yaw.
 */
using UnityEngine;

public class PlantCreationSystem : MonoBehaviour
{

   // vars from inspector
   // general
   public Texture2D tree_position_map;
   /// <summary>
   /// Only the alpha channel of either position map is read: a pixel with non-zero alpha marks a
   /// place where a plant may go.
   /// </summary>
   public Texture2D grass_position_map;
   public enum       MAP_ORIENTATION {TOP_VIEW,BOTTOM_VIEW}; // sets the direction of the picture (top_view, bottom_view)
   public MAP_ORIENTATION map_orientation;
   public Terrain    terrain; // use either reference_terrain or plane below
   /// <summary>
   /// World bounds that the maps cover; Awake aborts when all four are zero, and XRANGE and ZRANGE
   /// are derived from them.
   /// </summary>
   public float      MAP_X_LEFT;
   public float      MAP_X_RIGHT;
   public float      MAP_Z_TOP;
   public float      MAP_Z_BOTTOM;
   /// <summary>
   /// Height for trees outside terrain mode and for every grass plane.
   /// </summary>
   public float      ground_y_pos;
   public bool       using_terrain_engine = true;

   // trees
   public bool       generate_trees;
   public enum       TREE_TYPE        {SUMMER_TREES,WINTER_TREES};
   public TREE_TYPE  tree_type;
   /// <summary>
   /// Number of trees placed; Awake resets it to 1 when trees are off, and Start sizes the per-tree
   /// arrays from it.
   /// </summary>
   public int        MAX_2D_TREES = 100;
   public float      tree_view_distance = 300.0f;

   // grasses
   public bool       generate_grass;
   public int        MAX_2D_GRASS = 100;
   public float      grass_view_distance = 120.0f;

   // miscellaneous
   public GameObject viewport_camera;

   public Texture2D  editor_image;

   // size
   public float      trees_scale = 2.0f;
   public float      grass_scale = 4.0f;

   // random scale
   public bool       trees_random_scale;
   /// <summary>
   /// Bounds of the uniform random scale used when trees_random_scale is set; with 0.8 and 3.0, a
   /// Random.value of 0.5 gives 0.5 * 2.2 + 0.8 = 1.9.
   /// </summary>
   public float      trees_scale_min = 0.8f;
   public float      trees_scale_max = 3.0f;

   // trouble shooting
   public bool       show_warnings = true;

   /// <summary>
   /// Cached from terrain in Awake; it is assigned and read only in terrain mode.
   /// </summary>
   TerrainData  terrain_data;

   // trees
   float XRANGE;
   /// <summary>
   /// Spans of the area along X and Z; random sample points lie in 0..XRANGE and 0..ZRANGE before
   /// they are moved into world space.
   /// </summary>
   float ZRANGE;
   /// <summary>
   /// Sixteen template slots indexed by tree_variation; these are the objects that get cloned.
   /// </summary>
   GameObject[] tree_list;

   // grasses
   GameObject[] grass_list;

   // 2d_trees
   GameObject summertree_2d_0001;
   /// <summary>
   /// Child templates found by name in Awake; the set that is not used is destroyed there.
   /// </summary>
   GameObject summertree_2d_0002;
   GameObject summertree_2d_0003;
   GameObject summertree_2d_0004;
   GameObject summertree_2d_0005;
   GameObject summertree_2d_0006;
   GameObject summertree_2d_0007;
   GameObject summertree_2d_0008;
   GameObject wintertree_2d_0001;
   GameObject wintertree_2d_0002;
   GameObject wintertree_2d_0003;
   GameObject wintertree_2d_0004;
   GameObject wintertree_2d_0005;
   GameObject wintertree_2d_0006;
   GameObject wintertree_2d_0007;
   GameObject wintertree_2d_0008;
   GameObject wintertree_2d_0009;
   GameObject wintertree_2d_0010;
   GameObject wintertree_2d_0011;
   GameObject wintertree_2d_0012;
   GameObject wintertree_2d_0013;
   GameObject wintertree_2d_0014;
   GameObject wintertree_2d_0015;
   GameObject wintertree_2d_0016;
   /// <summary>
   /// Per-tree data in parallel arrays indexed by plant number; a null tree_obj entry means that
   /// tree has no clone at present.
   /// </summary>
   Vector3[] tree_pos;
   Vector3[] tree_scale;
   GameObject[] tree_obj;
   int[] tree_variation;

   // grasses
   Vector3[] grass_pos;
   /// <summary>
   /// Grass uses the same parallel layout, with grass_type indexing the five grass_list slots.
   /// </summary>
   GameObject[] grass_obj;
   int[] grass_type;
   Vector3 grass_size;
   
   /// <summary>
   /// Cached texture sizes, zero when a map is absent.
   /// </summary>
   int tree_position_map_width;
   int tree_position_map_height;
   int grass_position_map_width;
   int grass_position_map_height;

   /// <summary>
   /// Each fatal check logs an error, destroys this object and returns before any other setup.
   /// </summary>
   void Awake ()
   {
      // some parameter check to see if the script is setup correctly
      bool TERRAIN_MODE = true;
      
      if (tree_position_map == null  &&  generate_trees)
      {
         Debug.LogError("Plant Creation System: Missing tree_position_map. Please add the map in the inspector. Script will be terminated.");
         Destroy(gameObject);
         return;
      }
 
      if (grass_position_map == null  &&  generate_grass)
      {
         Debug.LogError("Plant Creation System: Missing grass_position_map. Please add the map in the inspector. Script will be terminated.");
         Destroy(gameObject);
         return;
      }
 
      // The bounds count as missing only when all four are zero; a single zero bound is accepted.
      if (MAP_X_LEFT == 0  &&  MAP_X_RIGHT == 0  && MAP_Z_TOP == 0  && MAP_Z_BOTTOM == 0)
      {
         Debug.LogError("Plant Creation System: Missing scales for Plant_position_map. Please add the values in the inspector. Script will be terminated.");
         Destroy(gameObject);
         return;
      }

      if (viewport_camera == null)
      {
         Debug.LogError("Plant Creation System: Missing Viewport_position_object. Object is needed for view-distance calculation. Please add the object in the inspector. Script will be terminated.");
         Destroy(gameObject);
         return;
      }

      if (terrain == null  &&  using_terrain_engine)
      {
         Debug.LogError("Plant Creation System: You are running the script in terrain-mode but the reference-terrain has not been defined. Please add the terrain in the inspector. Script will be terminated.");
         Destroy(gameObject);
         return;
      }

      // These checks warn and also switch generation off, so with show_warnings off a zero count
      // or distance leaves generation on.
      if (show_warnings)
      {
         if (MAX_2D_TREES == 0  &&  generate_trees)
         {
            Debug.LogWarning ("Plant Creation System: Trees are enabled, but max_trees is set to 0. Tree creation will be deactivated.");
            generate_trees = false;
         }
         
         if (MAX_2D_GRASS == 0  &&  generate_grass)
         {
            Debug.LogWarning ("Plant Creation System: Grass is enabled, but max_grass is set to 0. Grass creation will be deactivated.");
            generate_grass = false;
         }
         
         if (tree_view_distance == 0.0f  &&  generate_trees)
         {
            Debug.LogWarning ("Plant Creation System: Tree view distance is set to 0. Trees will never been drawn. Change the distance in the inspector");
            generate_trees = false;
         }

         if (grass_view_distance == 0.0f  &&  generate_grass)
         {
            Debug.LogWarning ("Plant Creation System: Grass view distance is set to 0. Grass will never been drawn. Change the distance in the inspector");
            generate_grass = false;
         }
         
         if (generate_trees == false  &&  generate_grass == false)
         {
            Debug.LogWarning ("Plant Creation System: Trees and grass are disabled. Script is unused.");
         }

         // This only warns; the grass itself is removed further down whenever terrain mode is on.
         if (generate_grass  &&  using_terrain_engine)
         {
            Debug.LogWarning ("Plant Creation System: Grass creation is not allowed when using the Unity-Terrain. Grass will be disabled");
         }
      }

      // setup lists of trees for each of the 16 variations (and then also the grass)
      tree_list   = new GameObject[16];
      grass_list  = new GameObject[5];

      // Each child must exist under exactly this name, because Find returns null for a missing one
      // and reading .gameObject then throws.
      summertree_2d_0001 = transform.Find("tree_2d_0001").gameObject;
      summertree_2d_0002 = transform.Find("tree_2d_0002").gameObject;
      summertree_2d_0003 = transform.Find("tree_2d_0003").gameObject;
      summertree_2d_0004 = transform.Find("tree_2d_0004").gameObject;
      summertree_2d_0005 = transform.Find("tree_2d_0005").gameObject;
      summertree_2d_0006 = transform.Find("tree_2d_0006").gameObject;
      summertree_2d_0007 = transform.Find("tree_2d_0007").gameObject;
      summertree_2d_0008 = transform.Find("tree_2d_0008").gameObject;

      wintertree_2d_0001 = transform.Find("wintertree_2d_0001").gameObject;
      wintertree_2d_0002 = transform.Find("wintertree_2d_0002").gameObject;
      wintertree_2d_0003 = transform.Find("wintertree_2d_0003").gameObject;
      wintertree_2d_0004 = transform.Find("wintertree_2d_0004").gameObject;
      wintertree_2d_0005 = transform.Find("wintertree_2d_0005").gameObject;
      wintertree_2d_0006 = transform.Find("wintertree_2d_0006").gameObject;
      wintertree_2d_0007 = transform.Find("wintertree_2d_0007").gameObject;
      wintertree_2d_0008 = transform.Find("wintertree_2d_0008").gameObject;
      wintertree_2d_0009 = transform.Find("wintertree_2d_0009").gameObject;
      wintertree_2d_0010 = transform.Find("wintertree_2d_0010").gameObject;
      wintertree_2d_0011 = transform.Find("wintertree_2d_0011").gameObject;
      wintertree_2d_0012 = transform.Find("wintertree_2d_0012").gameObject;
      wintertree_2d_0013 = transform.Find("wintertree_2d_0013").gameObject;
      wintertree_2d_0014 = transform.Find("wintertree_2d_0014").gameObject;
      wintertree_2d_0015 = transform.Find("wintertree_2d_0015").gameObject;
      wintertree_2d_0016 = transform.Find("wintertree_2d_0016").gameObject;

      grass_list[0] = transform.Find("grass_2d_0001").gameObject;
      grass_list[1] = transform.Find("grass_2d_0001").gameObject;
      grass_list[2] = transform.Find("grass_2d_0001").gameObject;
      grass_list[3] = transform.Find("grass_2d_0001").gameObject;
      grass_list[4] = transform.Find("grass_2d_0001").gameObject;
      
      // Only the unused set is destroyed; the chosen templates stay as children and are the
      // objects Update clones.
      if ( !generate_trees)
      {
         // delete all trees from scene
         destroy_summer_trees();
         destroy_winter_trees();
      }
      else if (tree_type == TREE_TYPE.SUMMER_TREES)
      {
         // There are eight summer templates, so slots 8 to 15 repeat them to fill the 16 variants
         // that tree_variation can pick.
         tree_list[0]  = summertree_2d_0001;
         tree_list[1]  = summertree_2d_0002;
         tree_list[2]  = summertree_2d_0003;
         tree_list[3]  = summertree_2d_0004;
         tree_list[4]  = summertree_2d_0005;
         tree_list[5]  = summertree_2d_0006;
         tree_list[6]  = summertree_2d_0007;
         tree_list[7]  = summertree_2d_0008;
         tree_list[8]  = summertree_2d_0001;
         tree_list[9]  = summertree_2d_0002;
         tree_list[10] = summertree_2d_0003;
         tree_list[11] = summertree_2d_0004;
         tree_list[12] = summertree_2d_0005;
         tree_list[13] = summertree_2d_0006;
         tree_list[14] = summertree_2d_0007;
         tree_list[15] = summertree_2d_0008;
         
         destroy_winter_trees();
      }
      else
      {
         tree_list[0]  = wintertree_2d_0001;
         tree_list[1]  = wintertree_2d_0002;
         tree_list[2]  = wintertree_2d_0003;
         tree_list[3]  = wintertree_2d_0004;
         tree_list[4]  = wintertree_2d_0005;
         tree_list[5]  = wintertree_2d_0006;
         tree_list[6]  = wintertree_2d_0007;
         tree_list[7]  = wintertree_2d_0008;
         tree_list[8]  = wintertree_2d_0009;
         tree_list[9]  = wintertree_2d_0010;
         tree_list[10] = wintertree_2d_0011;
         tree_list[11] = wintertree_2d_0012;
         tree_list[12] = wintertree_2d_0013;
         tree_list[13] = wintertree_2d_0014;
         tree_list[14] = wintertree_2d_0015;
         tree_list[15] = wintertree_2d_0016;
         
         destroy_summer_trees();
      }
      // TERRAIN_MODE is true, so grass is removed both when it is switched off and whenever the
      // terrain engine is in use.
      if ( !generate_grass  ||  using_terrain_engine == TERRAIN_MODE)
      {
         // delete all grass from scene
         generate_grass = false;
         Destroy(grass_list[0]);
         Destroy(grass_list[1]);
         Destroy(grass_list[2]);
         Destroy(grass_list[3]);
         Destroy(grass_list[4]);
      }

      // calculate the range of X and Z
      if (map_orientation == MAP_ORIENTATION.BOTTOM_VIEW)
      {
         // Both orientations give the same spans, right minus left and top minus bottom; a left of
         // -500 and a right of 500 give XRANGE 1000.
         XRANGE = -MAP_X_LEFT + MAP_X_RIGHT;
         ZRANGE = MAP_Z_TOP + -MAP_Z_BOTTOM;
      }
      else
      {
         XRANGE = MAP_X_RIGHT - MAP_X_LEFT;
         ZRANGE = MAP_Z_TOP - MAP_Z_BOTTOM;
      }

      // A missing map gives size 0 here and is never sampled, because its generation flag is then
      // off.
      tree_position_map_width    = tree_position_map != null ? tree_position_map.width : 0;
      tree_position_map_height   = tree_position_map != null ? tree_position_map.height : 0;
      grass_position_map_width   = grass_position_map != null ? grass_position_map.width : 0;
      grass_position_map_height  = grass_position_map != null ? grass_position_map.height : 0;
      
      grass_size = new Vector3 (grass_scale, grass_scale, grass_scale);
      
      // Start then allocates one-element arrays for a disabled kind, and Update never reads them
      // because it checks the generate flags first.
      if ( !generate_trees)
      {
         MAX_2D_TREES = 1;
      }
      if ( !generate_grass)
      {
         MAX_2D_GRASS = 1;
      }

      if (using_terrain_engine)
      {
         terrain_data = terrain.terrainData;
      }
   }

   /// <summary>
   /// Called by Awake when trees are off or when winter trees are chosen.
   /// </summary>
   void destroy_summer_trees()
   {
      // delete all summer_trees from scene
      Destroy(summertree_2d_0001);
      Destroy(summertree_2d_0002);
      Destroy(summertree_2d_0003);
      Destroy(summertree_2d_0004);
      Destroy(summertree_2d_0005);
      Destroy(summertree_2d_0006);
      Destroy(summertree_2d_0007);
      Destroy(summertree_2d_0008);
   }

   /// <summary>
   /// Called by Awake when trees are off or when summer trees are chosen.
   /// </summary>
   void destroy_winter_trees()
   {
      // delete all winter_trees from scene
      Destroy(wintertree_2d_0001);
      Destroy(wintertree_2d_0002);
      Destroy(wintertree_2d_0003);
      Destroy(wintertree_2d_0004);
      Destroy(wintertree_2d_0005);
      Destroy(wintertree_2d_0006);
      Destroy(wintertree_2d_0007);
      Destroy(wintertree_2d_0008);
      Destroy(wintertree_2d_0009);
      Destroy(wintertree_2d_0010);
      Destroy(wintertree_2d_0011);
      Destroy(wintertree_2d_0012);
      Destroy(wintertree_2d_0013);
      Destroy(wintertree_2d_0014);
      Destroy(wintertree_2d_0015);
      Destroy(wintertree_2d_0016);
   }
   
   /// <summary>
   /// Runs after Awake, so the array sizes reflect any reset made there; positions are drawn here
   /// once and never changed.
   /// </summary>
   void Start ()
   {
      tree_obj       = new GameObject[MAX_2D_TREES];
      tree_pos       = new Vector3[MAX_2D_TREES];
      tree_scale     = new Vector3[MAX_2D_TREES];
      tree_variation = new int[MAX_2D_TREES];

      if (generate_trees)
      {
         // build tree positions
         for (var n=0; n<MAX_2D_TREES; /* empty */)
         {
             // n advances only when the sampled pixel has non-zero alpha, so the map needs such
             // pixels for the loop to end; points on transparent pixels are drawn again.
             var x = Random.value * XRANGE;
             var z = Random.value * ZRANGE;

             float ypos;
             float rand_scale;

             // Converts the sample to pixel coordinates; with x = 250, XRANGE = 1000 and a map 512
             // wide, xm = 128.
             var xm = (int)((x / XRANGE) * tree_position_map_width);
             var zm = (int)((z / ZRANGE) * tree_position_map_height);
             // Bottom view mirrors the map on both axes and reads (width - xm, height - zm); top
             // view reads (xm, height - zm), so only the row is mirrored.
             if (map_orientation == MAP_ORIENTATION.BOTTOM_VIEW)
             {
                // bottom view
                if (tree_position_map.GetPixel(tree_position_map_width-xm, tree_position_map_height-zm).a != 0f)
                {
                   if (trees_random_scale)
                   {
                      rand_scale = Random.value * (trees_scale_max - trees_scale_min) + trees_scale_min;
                   }
                   else
                   {
                      rand_scale = trees_scale;
                   }
                   tree_scale[n] = new Vector3 (rand_scale, rand_scale, rand_scale);
                   
                   // Random.value * 100 lies in 0..100, and modulo 16 then truncation gives a
                   // variant from 0 to 15; 0.37 gives 37 % 16 = 5.
                   tree_variation[n] = (int)((Random.value*100) % 16);
         
                   if ( !using_terrain_engine)
                   {
                      ypos = ground_y_pos;
                   }
                   else
                   {
                      // GetInterpolatedHeight takes normalized coordinates, so x / XRANGE and 1 -
                      // z / ZRANGE both lie in 0..1, with z flipped.
                      ypos = terrain_data.GetInterpolatedHeight(x/XRANGE, 1-z/ZRANGE) - 0.2f;
                   }
                   ypos -= 8;
                   
                   // Since XRANGE is right minus left, this works out to x minus MAP_X_RIGHT; with
                   // left -500 and right 500, a sample of 250 lands at -250.
                   x = x - MAP_X_LEFT - XRANGE;
                   z = z + MAP_Z_BOTTOM;
                   tree_pos[n] = new Vector3 (x, ypos, z);
                   tree_obj[n] = null;
                   n++;
                }
             }
             else
             {
                // top view
                if (tree_position_map.GetPixel(xm, tree_position_map_height-zm).a != 0f)
                {
                   if (trees_random_scale)
                   {
                      rand_scale = Random.value * (trees_scale_max - trees_scale_min) + trees_scale_min;
                   }
                   else
                   {
                      rand_scale = trees_scale;
                   }
                   tree_scale[n] = new Vector3 (rand_scale, rand_scale, rand_scale);
                   
                   tree_variation[n] = (int)((Random.value*100) % 16);
         
                   if ( !using_terrain_engine)
                   {
                      ypos = ground_y_pos;
                   }
                   else
                   {
                      ypos = terrain_data.GetInterpolatedHeight(x/XRANGE, 1-z/ZRANGE) - 0.2f;
                   }
                   ypos -= 8;
                   
                   // Top view shifts by the left bound and flips z from the top; with left -500
                   // and top 500, a sample of (250, 100) lands at (-250, 400).
                   x = x + MAP_X_LEFT;
                   z = MAP_Z_TOP - z;
                   tree_pos[n] = new Vector3 (x, ypos, z);
                   tree_obj[n] = null;
                   n++;
                }
             }
          }
      }

      {
         // planes
         grass_obj    = new GameObject[MAX_2D_GRASS];
         grass_pos    = new Vector3[MAX_2D_GRASS];
         grass_type   = new int[MAX_2D_GRASS];
         
         if (generate_grass)
         {
            // build grass positions
            for (var n=0; n<MAX_2D_GRASS; /* empty */)
            {
                var x = Random.value * XRANGE;
                var z = Random.value * ZRANGE;

                // Grass uses the same sampling against the grass map, with no random scale and no
                // terrain height.
                var xm = (int)((x / XRANGE) * grass_position_map_width);
                var zm = (int)((z / ZRANGE) * grass_position_map_height);
                if (map_orientation == MAP_ORIENTATION.BOTTOM_VIEW)
                {
                   // bottom view
                   if (grass_position_map.GetPixel(grass_position_map_width-xm, grass_position_map_height-zm).a != 0f)
                   {
                      // The same modulo step gives a type from 0 to 4; 0.37 gives 37 % 5 = 2.
                      grass_type[n] = (int)((Random.value*100) % 5);
                   
                      x = x - MAP_X_LEFT - XRANGE;
                      z = z + MAP_Z_BOTTOM;
                      grass_pos[n] = new Vector3 (x, ground_y_pos, z);
                      grass_obj[n] = null;
                      n++;
                   }
                }
                else
                {
                   // top view
                   if (grass_position_map.GetPixel(xm, grass_position_map_height-zm).a != 0f)
                   {
                      grass_type[n] = (int)((Random.value*100) % 5);
                      
                      x = x + MAP_X_LEFT;
                      z = MAP_Z_TOP - z;
                      grass_pos[n] = new Vector3 (x, ground_y_pos, z);
                      grass_obj[n] = null;
                      n++;
                   }
                }
             }
         }
      }
   }

   /// <summary>
   /// Each frame, plants within view distance get a clone if they lack one, and plants out of range
   /// lose theirs.
   /// </summary>
   void Update ()
   {
      Vector3 viewpoint;
      float rotAngle;
      int n;
      
      viewpoint = viewport_camera.transform.position;
      // Only the camera's yaw is used, so the trees turn about the vertical axis and never tilt.
      rotAngle = viewport_camera.transform.rotation.eulerAngles.y;

      if (generate_trees)
      {
         for (n=0; n<MAX_2D_TREES; n++)
         {
            // Distance is measured in 3D from the camera, so the camera's height counts as well as
            // its ground distance.
            if (Vector3.Distance (viewpoint, tree_pos[n]) < tree_view_distance)
            {
               // make map
               if (tree_obj[n] == null)
               {
                  // The clone is parented to this object and takes the stored position and scale;
                  // tree_variation picks the template.
                  tree_obj[n] = (GameObject)Instantiate(tree_list[tree_variation[n]]);
                  tree_obj[n].transform.parent    = gameObject.transform;
                  tree_obj[n].transform.position  = tree_pos[n];
                  tree_obj[n].transform.localScale = tree_scale[n];
               }
            }
            else if (tree_obj[n] != null)
            {
               // Clearing the slot lets the tree be cloned again when the camera comes back in
               // range.
               Destroy (tree_obj[n]);
               tree_obj[n] = null;
            }
            if (tree_obj[n] != null)
            {
               // Every visible tree is set to the camera's yaw each frame, so the billboards keep
               // facing along the view.
               tree_obj[n].transform.eulerAngles = new Vector3 (0, rotAngle, 0);
            }
         }
      }

      {
         if (generate_grass)
         {
            for (n=0; n<MAX_2D_GRASS; n++)
            {
               if (Vector3.Distance (viewpoint, grass_pos[n]) < grass_view_distance)
               {
                  // make map
                  if (grass_obj[n] == null)
                  {
                     // Grass clones get the shared grass_size and no rotation.
                     grass_obj[n] = (GameObject)Instantiate(grass_list[grass_type[n]]);
                     grass_obj[n].transform.parent    = gameObject.transform;
                     grass_obj[n].transform.position  = grass_pos[n];
                     grass_obj[n].transform.localScale = grass_size;
                  }
               }
               else if (grass_obj[n] != null)
               {
                  Destroy (grass_obj[n]);
                  grass_obj[n] = null;
               }
            }
         }
      }
   }
}
