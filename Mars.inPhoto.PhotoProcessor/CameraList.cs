/*
 * Supplies this module's camera list, and Get returns a new empty read-only collection on each
 * call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.PhotoProcessor {
    public class CameraList : CameraListBase {
        public override ReadOnlyCollection<ICameraInfo> Get()
        {
            var list = new List<ICameraInfo>();
            return list.AsReadOnly();
        }
    }
}
