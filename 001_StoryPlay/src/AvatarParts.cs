/*
 * Part master rows of id and name, cleared and refilled by AvatarManager.RegistPartsMaster.
 */
using System.Collections.Generic;

public class AvatarParts
{
    public class PARTS
    {
        //パーツID
        public int     PARTS_ID;
	
        //パーツ名
        public string  NAME;
    }
    public List<PARTS> parts = new List<PARTS>();
}
