using UnityEngine;

namespace calvonor {
    /// <summary>
    /// 数学系ツール
    /// </summary>
    public class MathUtil {

        /// <summary>
        /// i_ObjectをGameObject.position,i_TargetをTransform.positionの値を使用した
        /// 回転を作成
        /// その回転値をreturn
        /// </summary>
        /// <returns>特定のオブジェクトを向く回転</returns>
        /// <param name="i_Object">回転させたいオブジェクト</param>
        /// <param name="i_Target">基準によるオブジェクト</param>
        /// <param name="i_T">t</param>
        public static Quaternion lookAtObject(Transform i_Object, Transform i_Target, float i_T) {
            // Delegates to the Vector3 overload, so only the target's world position is used and
            // its rotation is ignored.
            return lookAtObject(i_Object, i_Target.position, i_T);
        }

        /// <summary>
        /// i_Objectをi_TargetPositionの値を使用した
        /// </summary>
        /// <returns>特定のオブジェクトを向く回転</returns>
        /// <param name="i_Object">回転させたいオブジェクト</param>
        /// <param name="i_TargetPosition">基準になる位置</param>
        /// <param name="i_T">t</param>
        public static Quaternion lookAtObject(Transform i_Object, Vector3 i_TargetPosition, float i_T) {
            // Returns the blended rotation without assigning it. i_T 0 keeps the current rotation
            // and i_T 1 faces the target fully. A target at the object's own position gives a zero
            // look vector.
            return Quaternion.Slerp(i_Object.rotation, Quaternion.LookRotation(i_TargetPosition - i_Object.position), i_T);
        }


        /// <summary>
        /// i_ObjectをQuaternionのオーバーロードで使用した引数のQuaternionを返します
        /// Floatで作成したAngを使用する場合はこちらを使用してください
        /// </summary>
        /// <returns>回転</returns>
        /// <param name="i_Object">回転させたいオブジェクト</param>
        /// <param name="i_AngX">AngleX</param>
        /// <param name="i_AngY">AngleY</param>
        /// <param name="i_AngZ">AngleZ</param>
        /// <param name="i_T">t</param>
        public static Quaternion slerpRotation(Transform i_Object, float i_AngX, float i_AngY, float i_AngZ, float i_T) {
            // The angles are Euler degrees, as Quaternion.Euler takes them.
            return slerpRotation(i_Object, Quaternion.Euler(i_AngX, i_AngY, i_AngZ), i_T);
        }

        /// <summary>
        /// Quaternionで生成された引数のAngleをもとに回転させます
        /// Slerpなのできれいな回転になってます
        /// </summary>
        /// <returns>回転</returns>
        /// <param name="i_Object">回転させたいオブジェクト</param>
        /// <param name="i_Angle">Angle.</param>
        /// <param name="i_T">t</param>
        public static Quaternion slerpRotation(Transform i_Object, Quaternion i_Angle, float i_T) {
            // Multiplying on the right applies i_Angle in the object's local space, so the goal is
            // relative to the current rotation. If the result is assigned back each frame, the
            // goal moves with it.
            return Quaternion.Slerp(i_Object.rotation, i_Object.rotation * i_Angle, i_T);
        }


        /// <summary>
        /// Quaternionである特になんかやる場合はこちらを使用
        /// Floatで作成したAngを使用する場合はこちらを使用してください
        /// 三つのFloat値でクォータニオンを回転させます
        /// </summary>
        /// <returns>回転</returns>
        /// <param name="i_Quaternion">回転させたいオブジェクト</param>
        /// <param name="i_AngX">AngleX</param>
        /// <param name="i_AngY">AngleY</param>
        /// <param name="i_AngZ">AngleZ</param>
        /// <param name="i_T">t</param>
        public static Quaternion slerpRotateTarget(Quaternion i_Quaternion, float i_AngX, float i_AngY, float i_AngZ, float i_T) {
            return slerpRotateTarget(i_Quaternion, Quaternion.Euler(i_AngX, i_AngY, i_AngZ), i_T);
        }

        /// <summary>
        /// Quaternionである特になんかやる場合はこちらを使用
        /// </summary>
        /// <returns>回転</returns>
        /// <param name="i_Quaternion">回転させたいオブジェクト</param>
        /// <param name="i_Target">Target.</param>
        /// <param name="i_T">t</param>
        public static Quaternion slerpRotateTarget(Quaternion i_Quaternion, Quaternion i_Target, float i_T) {
            // Unlike slerpRotation, i_Target is an absolute rotation, not an offset from
            // i_Quaternion.
            return Quaternion.Slerp(i_Quaternion, i_Target, i_T);
        }



	    // 指定座標を中心にして、指定距離離れた場所の座標を返却する.
	    // X-Z平面上のレイアウトになる.
	    public static Vector3 circleObjectXZ( float i_Distance, float i_Degree, Vector3	i_TargetPosition ) {
		    // Example: distance 2 at 90 degrees around (1,5,3) gives about (1,0,5). Y is always 0,
		    // and 0 degrees points along +X.
		    float _Rad = Mathf.Deg2Rad * i_Degree;
		    return new Vector3( i_TargetPosition.x + i_Distance * Mathf.Cos( _Rad ), 0, i_TargetPosition.z + i_Distance * Mathf.Sin( _Rad ) );
	    }
    }
}
