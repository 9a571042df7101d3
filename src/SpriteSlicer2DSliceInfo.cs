using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One entry per sliced sprite in the list ExplodeSprite fills. PileTrimmer reads only
/// ChildObjects, moving each piece to the shard layer.
/// </summary>
public class SpriteSlicer2DSliceInfo {
        /// <summary>
        /// The sliced object info.
        /// </summary>
        public GameObject SlicedObject {
            get;
            set;
        }

        /// <summary>
        /// The slice enter world position.
        /// </summary>
        public Vector2 SliceEnterWorldPosition {
            get;
            set;
        }

        /// <summary>
        /// The slice exit world position.
        /// </summary>
        public Vector2 SliceExitWorldPosition {
            get;
            set;
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>The children.</value>
        public List<GameObject> ChildObjects {

            get {
                return m_ChildObjects;
            }
            set {
                m_ChildObjects = value;
            }

        }

        /// <summary>
        /// It starts as an empty list, so ChildObjects is never null unless the setter is given
        /// null.
        /// </summary>
        private List<GameObject> m_ChildObjects = new List<GameObject>();
}
