/*
 * Declares nothing of its own; all behaviour comes from BaseMapGenerator.
 */
using UnityEngine;

public class MapGenerator : BaseMapGenerator {
}
