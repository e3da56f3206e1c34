using UnityEngine;

// Matrix and pixel helpers for what the plugin reports.
public class VoidARUtils
{
    // The index-th run of 16 doubles, column-major.
    public static void getMatrix(int index, double[] data, ref Matrix4x4 m)
    {
        for (int i = 0; i < 16; i++)
        {
            m[i] = (float)data[index * 16 + i];
        }
    }

    public static Vector3 GetPosition(Matrix4x4 m)
    {
        return m.GetColumn(3);
    }

    public static Quaternion GetRotation(Matrix4x4 m)
    {
        return Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
    }

    public static Vector3 GetScale(Matrix4x4 m)
    {
        return new Vector3(m.GetColumn(0).magnitude, m.GetColumn(1).magnitude, m.GetColumn(2).magnitude);
    }

    // r, g, b, a of each colour in order.
    public static byte[] Color32ArrayToByteArray(Color32[] colors)
    {
        byte[] bytes = new byte[colors.Length * 4];
        for (int i = 0; i < colors.Length; i++)
        {
            bytes[i * 4] = colors[i].r;
            bytes[i * 4 + 1] = colors[i].g;
            bytes[i * 4 + 2] = colors[i].b;
            bytes[i * 4 + 3] = colors[i].a;
        }
        return bytes;
    }
}
