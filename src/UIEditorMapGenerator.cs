/*
 * Replaces the generated 3D map. Every object tagged Ghost, GhostLocator or Room is destroyed
 * along with the current MapGenerator, then a fresh generator prefab is instantiated and given the
 * grid data.
 */
using UnityEngine;

public class UIEditorMapGenerator : MonoBehaviour
{
	[SerializeField]
	protected FixedMapGenerator m_mapGeneratorPrefab;

	protected void GenerateMap( string[,] data )
	{
		DestroyAllObjectWithTag( "Ghost" );
		DestroyAllObjectWithTag( "GhostLocator" );
		DestroyAllObjectWithTag( "Room" );
		Destroy( GameObject.FindGameObjectWithTag( "MapGenerator" ) );

		var map = Instantiate(m_mapGeneratorPrefab);
		map.LoadInEditor( data );
	}

	protected void DestroyAllObjectWithTag( string tag)
	{
		var objects = GameObject.FindGameObjectsWithTag(tag);

		var length = objects.Length;
		for(int i = 0; i < length; ++i)
		{
			Destroy( objects[ i ] );
		}
	}
}
