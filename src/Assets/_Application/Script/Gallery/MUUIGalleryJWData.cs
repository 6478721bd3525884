/*
 * Describes the gallery list payload as JWData classes, each of which declares its keys in
 * PropertyProcess for the processor to fill through ref fields. Reading starts at
 * GalleryListResponce, whose "galleryList" object becomes a GalleryResourceList. That holds a
 * SpineList under "costume" and lists of background and stamp resources. SpineList keeps thirteen
 * spine lists under numeric keys and hands one out by id through GetData. The three resource
 * classes read the same five keys and expose them only through getters, so their values are set
 * only during processing.
 */
namespace UU
{
    using System.Collections.Generic;
    using UnityEngine;
    using UU;
        /// <summary>
        /// The MonoBehaviour itself declares no fields or methods. It serves as the enclosing scope
        /// for the nested data classes, which are referenced by their full UU.MUGalleryJWData
        /// names.
        /// </summary>
        public class MUGalleryJWData :UnityEngine.MonoBehaviour
{
        /// <summary>
        /// Top-level response wrapper with a single key, "galleryList". Its list property returns
        /// whatever the processor stored in _list, since nothing else assigns it.
        /// </summary>
        public class GalleryListResponce : UU.JWData
        {
                     private UU.MUGalleryJWData.GalleryResourceList _list;

            public UU.MUGalleryJWData.GalleryResourceList list { get { return this._list; } }

                        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.DataProperty<UU.MUGalleryJWData.GalleryResourceList>("galleryList", ref this._list, this);
            }
        }
        /// <summary>
        /// Groups the three kinds of gallery content: costumes is a single keyed object, while
        /// background and stamp are flat lists.
        /// </summary>
        public class GalleryResourceList : UU.JWData
        {
                                                                        private UU.MUGalleryJWData.SpineList _costumes;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.BackGroundResource> _background;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.StampResource> _stamp;

            public UU.MUGalleryJWData.SpineList costumes { get { return this._costumes; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.BackGroundResource> background { get { return this._background; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.StampResource> stamp { get { return this._stamp; } }

                        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                // The key is the singular "costume" while the member is costumes, so search for
                // the key string, not the property name, when tracing the payload.
                proc.DataProperty<UU.MUGalleryJWData.SpineList>("costume", ref this._costumes, this);
                // The type argument is the element type while the ref target is a List of it. This
                // call therefore binds to the list form of DataProperty, not the single-object
                // form used for "costume".
                proc.DataProperty<UU.MUGalleryJWData.BackGroundResource>("background", ref this._background, this);
                proc.DataProperty<UU.MUGalleryJWData.StampResource>("stamp", ref this._stamp, this);
            }
        }
        /// <summary>
        /// Holds one spine resource list per numeric id. The ids run 1 to 8 and 11 to 15, and 9 and
        /// 10 are absent from both the keys and the GetData switch.
        /// </summary>
        public class SpineList : UU.JWData
        {
                     /// <summary>
                     /// Each list field is assigned by reference from PropertyProcess and read only
                     /// through its getter-only property.
                     /// </summary>
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _momospinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _ayarispinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _nanasespinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _mashirospinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _yuraspinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _waonspinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _hatsuhiospinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _naospinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _soraspinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _maryspinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _katespinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _mizuspinelist;
                     private System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> _hibikispinelist;

            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> momospinelist { get { return this._momospinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> ayarispinelist { get { return this._ayarispinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> nanasespinelist { get { return this._nanasespinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> mashirospinelist { get { return this._mashirospinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> yuraspinelist { get { return this._yuraspinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> waonspinelist { get { return this._waonspinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> hatsuhiospinelist { get { return this._hatsuhiospinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> naospinelist { get { return this._naospinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> soraspinelist { get { return this._soraspinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> maryspinelist { get { return this._maryspinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> katespinelist { get { return this._katespinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> mizuspinelist { get { return this._mizuspinelist; } }
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> hibikispinelist { get { return this._hibikispinelist; } }
            /// <summary>
            /// Maps an id to the list read under the key with the same number; for example,
            /// GetData(11) returns soraspinelist, filled from key "11". The case labels must stay
            /// in step with the key strings in PropertyProcess, so adding an id means adding both a
            /// key and a case.
            /// </summary>
            public System.Collections.Generic.List<UU.MUGalleryJWData.SpineResource> GetData(int id)
            {
                switch (id)
                {
                    case 1:
                        return momospinelist;
                    case 2:
                        return ayarispinelist;
                    case 3:
                        return nanasespinelist;
                    case 4:
                        return mashirospinelist;
                    case 5:
                        return yuraspinelist;
                    case 6:
                        return waonspinelist;
                    case 7:
                        return hatsuhiospinelist;
                    case 8:
                        return naospinelist;
                    case 11:
                        return soraspinelist;
                    case 12:
                        return maryspinelist;
                    case 13:
                        return katespinelist;
                    case 14:
                        return mizuspinelist;
                    case 15:
                        return hibikispinelist;
                    // Ids 9 and 10, zero, negatives and anything above 15 return null, so callers
                    // need a null check before iterating.
                    default:
                        return null;
                }
            }
                        /// <summary>
                        /// Keys are the decimal strings of the same ids that GetData switches on,
                        /// in the same order.
                        /// </summary>
                        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("1", ref this._momospinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("2", ref this._ayarispinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("3", ref this._nanasespinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("4", ref this._mashirospinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("5", ref this._yuraspinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("6", ref this._waonspinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("7", ref this._hatsuhiospinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("8", ref this._naospinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("11", ref this._soraspinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("12", ref this._maryspinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("13", ref this._katespinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("14", ref this._mizuspinelist, this);
                proc.DataProperty<UU.MUGalleryJWData.SpineResource>("15", ref this._hibikispinelist, this);
            }
        }

        /// <summary>
        /// One costume entry carrying kind, actorId, displayOrder, resourceId and name. Getters
        /// only, so these values change only through PropertyProcess.
        /// </summary>
        public class SpineResource : UU.JWData
        {

            private string _kind;
            private int _actorId;
            private int _displayorder;
            private string _resourceid;
            private string _name;

            public string kind
            {
                get { return this._kind; }
            }

            public int actorId
            {
                get { return this._actorId; }
            }

            public int displayorder
            {
                get
                {
                    return _displayorder;
                }
            }

            public string resourceid
            {
                get { return _resourceid; }
            }

            public string name
            {
                get
                {
                    return this._name;
                }
            }

            /// <summary>
            /// Payload keys are camelCase ("displayOrder", "resourceId") while the fields and
            /// properties are lower-case. Each call passes string.Empty or 0 as its default
            /// argument.
            /// </summary>
            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("kind", ref this._kind, string.Empty);
                proc.Property("actorId", ref this._actorId, 0);
                proc.Property("displayOrder", ref this._displayorder, 0);
                proc.Property("resourceId", ref this._resourceid, string.Empty);
                proc.Property("name", ref this._name, string.Empty);
            }
        }
        /// <summary>
        /// Same five keys and defaults as SpineResource, kept as a separate class so background
        /// lists have their own element type.
        /// </summary>
        public class BackGroundResource : UU.JWData
        {

            private string _kind;
            private int _actorId;
            private int _displayorder;
            private string _resourceid;
            private string _name;

            public string kind
            {
                get { return this._kind; }
            }

            public int actorId
            {
                get { return this._actorId; }
            }

            public int displayorder
            {
                get
                {
                    return _displayorder;
                }
            }

            public string resourceid
            {
                get { return _resourceid; }
            }

            public string name
            {
                get
                {
                    return this._name;
                }
            }

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("kind", ref this._kind, string.Empty);
                proc.Property("actorId", ref this._actorId, 0);
                proc.Property("displayOrder", ref this._displayorder, 0);
                proc.Property("resourceId", ref this._resourceid, string.Empty);
                proc.Property("name", ref this._name, string.Empty);
            }
        }
        /// <summary>
        /// Mirrors SpineResource key for key. A key change must be repeated in all three resource
        /// classes to keep them consistent.
        /// </summary>
        public class StampResource : UU.JWData
        {

            private string _kind;
            private int _actorId;
            private int _displayorder;
            private string _resourceid;
            private string _name;

            public string kind
            {
                get { return this._kind; }
            }

            public int actorId
            {
                get { return this._actorId; }
            }

            public int displayorder
            {
                get
                {
                    return _displayorder;
                }
            }

            public string resourceid
            {
                get { return _resourceid; }
            }

            public string name
            {
                get
                {
                    return this._name;
                }
            }

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("kind", ref this._kind, string.Empty);
                proc.Property("actorId", ref this._actorId, 0);
                proc.Property("displayOrder", ref this._displayorder, 0);
                proc.Property("resourceId", ref this._resourceid, string.Empty);
                proc.Property("name", ref this._name, string.Empty);
            }
        }
}
}
