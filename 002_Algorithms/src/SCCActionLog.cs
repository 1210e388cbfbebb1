/*
 * XML-serializable root that collects logged projectile shots in a list, which starts empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("SCCActionLog")]
#region SERIALIZED-CLASSES
[Serializable]
public class SCCActionLog
{
    public List<SCCAction_FireProjectile> m_ProjectileShots = new List<SCCAction_FireProjectile>();
}
#endregion
