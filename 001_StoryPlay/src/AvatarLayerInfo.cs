public static partial class AvatarLayerInfo
{
    public static int GetPartsId(this Layer layer)
    {
        // Scans part ids 0 to MAX_PARTS_ID and returns the first whose layers include this one.
        // For example, HairMiddle gives 10, and the shape layers give 0.
        for (int i = 0; i <= MAX_PARTS_ID; ++i)
        {
            foreach( var v in PartsIDtoLayers(i) )
            {
                if (v == layer)
                {
                    return i;
                }
            }
        }
        return 0;
    }
}
