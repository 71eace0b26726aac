/*
 * Carries an sns_id for requests; Index 0 places it first when members are sorted by that
 * attribute, and the parameterless constructor uses the current user's Id.
 */
using System;
using LitJson;

public class SnsId {
		[ LitJson.Index ( 0 ) ]
    public int sns_id;

    public SnsId()
    {
        this.sns_id = UserManager.I.Me.Id;
    }

    public SnsId( int sns_id )
    {
        this.sns_id = sns_id;
    }
}
