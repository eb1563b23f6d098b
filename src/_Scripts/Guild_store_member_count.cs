/*
 * Groups the Guild_store_member_count_list entries so one component reaches them all.
 */
using UnityEngine;

public class Guild_store_member_count : MonoBehaviour {
    public Guild_store_member_count_list[] list;
}
