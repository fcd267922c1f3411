/*
 * Static helpers that turn a list of booleans into index lists or 0/1 values, and that evaluate
 * logic gates on two inputs, three inputs or a list of inputs. The methods share no state and can
 * be called in any order. Most list gates return as soon as one element decides the result, and on
 * an empty list they fall through to their final return value. The two gates that read the first
 * element throw on an empty list instead.
 */
using System.Collections.Generic;

namespace GraphicStatics3D;

public class AA_Booleans
{
    /// <summary>
    /// Every index from 0 to Count-1 lands in exactly one of the two lists, in ascending order, and
    /// an empty input gives two empty lists.
    /// </summary>
    public static void ConvertBooleanToIntegers(List<bool> booleans,out List<int> indicesTrue, out List<int> indicesFalse)
    {
        indicesTrue = new List<int>();
        indicesFalse = new List<int>();

        for (int i = 0; i < booleans.Count; i++)
        {
            if (booleans[i])
                indicesTrue.Add(i);
            else
                indicesFalse.Add(i);
        }

    }

    public static void ConvertBooleanToBinary(List<bool> booleans, out List<int> binary)
    {
        // The output keeps the input's length and order, so [true, false, true] gives [1, 0, 1].
        binary = new List<int>();

        for (int i = 0; i < booleans.Count; i++)
        {
            if (booleans[i])
                binary.Add(1);
            else
                binary.Add(0);
        }

    }

    //works with two inputs
    public static bool Gate_And(bool bool1, bool bool2)
    {
        if (bool1 & bool2)
            return true;
        return false;
    }

    //works with two inputs
    public static bool Gate_Nor(bool bool1, bool bool2)
    {
        if (!bool1 && !bool2)
            return true;
        return false;
    }

    //works with two inputs
    public static bool Gate_Or(bool bool1, bool bool2)
    {
        if (bool1 | bool2)
            return true;
        return false;
    }

    //works with three inputs
    public static bool Gate_Majority(bool bool1, bool bool2, bool bool3)
    {
        int a = 0;
        if (bool1)
            a++;
        if (bool2)
            a++;
        if (bool3)
            a++;

        // 3 / 2.01 is about 1.49, so the test passes only when at least two of the three inputs
        // are true.
        double b = 3 / 2.01;
        if (a > b)
            return true;
        return false;
    }


    //works with two inputs
    public static bool Gate_Xor(bool bool1, bool bool2)
    {
        if (bool1 != bool2)
            return true;
        return false;
    }

    //works with two inputs
    public static bool Gate_Nand(bool bool1, bool bool2)
    {
        if (!bool1 || !bool2)
            return true;
        return false;
    }

    //works with two inputs
    public static bool Gate_Xnor(bool bool1, bool bool2)
    {
        if (bool1 == bool2)
            return true;
        return false;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_And(List<bool> booleans)
    {
        // An empty list returns true.
        foreach (bool a in booleans)
        {
            if (!a)
                return false;
        }
        return true;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_Nor(List<bool> booleans)
    {
        foreach (bool a in booleans)
        {
            if (a)
                return false;
        }
        return true;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_Or(List<bool> booleans)
    {
        foreach (bool a in booleans)
        {
            if (a)
                return true;
        }
        return false;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_Majority(List<bool> booleans)
    {
        int a = 0;

        // Subtracting 0.01 lets exact ties count: with 4 items half is 1.99, so two trues give
        // true, while with 3 items two trues are still needed. An empty list gives -0.01, so it
        // returns true.
        double half = (booleans.Count * 0.5) - 0.01;

        foreach (bool b in booleans)
        {
            if (b)
                a++;
        }

        if (a > half)
            return true;
        return false;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_Xor(List<bool> booleans)
    {
        // Reading the first element throws on an empty list. The result is true when any element
        // differs from the first, that is, when the list does not hold just one value.
        bool a = booleans[0];
        foreach (bool b in booleans)
        {
            if (b != a)
                return true;
        }
        return false;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_Nand(List<bool> booleans)
    {
        foreach (bool a in booleans)
        {
            if (!a)
                return true;
        }
        return false;
    }

    //works with more than two inputs
    public static bool Gate_Multiple_Xnor(List<bool> booleans)
    {
        // This throws on an empty list and returns true only when every element equals the first.
        bool a = booleans[0];
        foreach (bool b in booleans)
        {
            if (b != a)
                return false;
        }
        return true;
    }

}
