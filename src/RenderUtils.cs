/*
 * Converts between a coordinate and a row-major index in a size-by-size grid. With size 4, (1,2)
 * gives 9 and 9 gives back (1,2); any index of size*size or more gives -1.
 */
using UnityEngine;

public class RenderUtils : MonoBehaviour
{
    public static int VecToPixel(Vector2 pos, int size)
    {
        int x = (int)pos.x;
        int y = (int)pos.y;
        int valPixel =  size*y + x;
        if (valPixel < (size * size))
        {
            return valPixel;
        }
        else return -1;
    }
    public static Vector2 pixelToVec(int pos, int size)
    {
        int x = pos % size;
        int y = pos / size;
        return new Vector2(x,y);
        
    }
}
