/*
 * Shows health as a row of up to ten heart slots, each having full, half and empty child objects.
 * Awake finds the slots and hides all three states. SetMaxHealth shortens the row to the slots
 * needed, and SetHealth then turns each kept slot full, half or empty from a point count in which
 * each slot is worth two points.
 */
using UnityEngine;

public class HealthUI : MonoBehaviour
{
    /// <summary>
    /// Indexed as [slot][state]: 0 is full, 1 is half, 2 is empty.
    /// </summary>
    private GameObject[][] _healthSlots;

    void Awake()
    {
        _healthSlots = new GameObject[10][];
        for (int i = 0; i < _healthSlots.Length; i++)
        {
            _healthSlots[i] = new GameObject[3];
            // Child names are numbered from 1.
            var slot = transform.FindChild("HealthSlot" + (i + 1));
            _healthSlots[i][0] = slot.FindChild("Health_Full").gameObject;
            _healthSlots[i][1] = slot.FindChild("Health_Half").gameObject;
            _healthSlots[i][2] = slot.FindChild("Health_Empty").gameObject;

            foreach (var component in _healthSlots[i])
            {
                component.SetActive(false);
            }
        }


    }

    public void SetMaxHealth(int amount)
    {
        // Keeps a slot for every two points, rounded up so an odd amount keeps its half heart, e.g.
        // 7 keeps four slots.
        GameObject[][] newList = new GameObject[(amount + 1) / 2][];
        for (int i = 0; i < newList.Length; i++)
        {
            newList[i] = _healthSlots[i];
        }
        _healthSlots = newList;
    }
    public void SetHealth(int amount)
    {
        // Negative counts show as all empty; counts above 20 (the full ten slots) are ignored and
        // nothing changes.
        if (amount < 0)
        {
            amount = 0;
        }
        else if (amount > 20)
        {
            return;
        }

        // For example, 5 points gives two full slots, a half heart in slot 2 and numToFill 3, so
        // empty states start at slot 3.
        bool isHalf = amount % 2 > 0;

        int numToFill = 0;
        if (isHalf)
        {
            numToFill = 1;
        }
        numToFill += amount / 2;

        for (int i = 0; i < amount / 2; i++)
        {
            _healthSlots[i][0].SetActive(true);
            _healthSlots[i][1].SetActive(false);
            _healthSlots[i][2].SetActive(false);

            // Restarts the animation from its first frame on every call.
            _healthSlots[i][0].GetComponent<Animator>().Play("health_", 0, 0);
        }

        if (isHalf)
        {
            _healthSlots[amount / 2][0].SetActive(false);
            _healthSlots[amount / 2][1].SetActive(true);
            _healthSlots[amount / 2][2].SetActive(false);

            _healthSlots[amount / 2][1].GetComponent<Animator>().Play("health_", 0, 0);
        }

        // Covers only the slots kept by SetMaxHealth; slots dropped from the array keep whatever
        // state they last had.
        for (int i = numToFill; i < _healthSlots.Length; i++)
        {
            _healthSlots[i][0].SetActive(false);
            _healthSlots[i][1].SetActive(false);
            _healthSlots[i][2].SetActive(true);
        }
    }
}
