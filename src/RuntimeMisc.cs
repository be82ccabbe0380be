/*
 * Static helpers for Unity runtime code: walking and comparing GameObject hierarchies, formatting
 * byte sizes, posing and stopping legacy Animation components, and releasing or destroying
 * components and the assets they hold. Destruction keys on IsInstanceCopy, which treats objects
 * with a negative instance ID as runtime copies; Delete and DeleteObject spare anything else
 * unless forced. Reflection helpers copy serializable fields between components, duplicating
 * arrays on the way, and GetInstanceCopy uses them to rebuild a GameObject tree. Another
 * reflection walk gathers referenced Unity objects into a caller's list, using
 * CollectUnityReferenceObject for known types and field recursion for the rest. The remaining
 * members are movement and easing math, 16-bit packing of int arrays, name sorts and a date-time
 * value kept in hex-digit integers; the only shared state is the readonly type tables at the end
 * of the class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

public class RuntimeMisc
{
	/// <summary>
	/// Byte unit sizes used by GetMemorySizeString to pick and divide by a unit.
	/// </summary>
	public const int KB = 1024;
	public const int MB = KB * 1024;
	/// <summary>
	/// Float copies so that size / fKB divides in floating point: 1536 / fKB gives 1.5 rather than
	/// the integer 1.
	/// </summary>
	public const float fKB = (float)KB;
	public const float fMB = (float)MB;
	private const float y_margin = 0.5f;
	/// <summary>
	/// Reflection flags for instance members of any visibility; hasSpecificType and
	/// collectReferenceObject add Static, while CallRelease and CopySerializableField use them as
	/// they are.
	/// </summary>
	private const BindingFlags m_BindingFlagsBase = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	/// <summary>
	/// Method name that CallRelease looks for by reflection.
	/// </summary>
	private const string m_MethodRelease = "Release";
	private const HideFlags c_IgnoreUserObjectHideFlag = HideFlags.NotEditable;

	/// <summary>
	/// ガーベージコレクション
	/// </summary>
	public static void GcCollect()
	{
		// Asset unloading is requested first, then the collector runs twice around
		// WaitForPendingFinalizers so objects that only became unreachable once their finalizers
		// ran are reclaimed by the second pass.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
	}

	/// <summary>
	/// ノードパス取得
	/// </summary>
	public static string GetHierarchyPath ( GameObject go )
	{
		// Null or destroyed objects return null; otherwise each parent's name is prepended up to
		// the root, so "Arm" under "Body" under the root "Player" yields "/Player/Body/Arm", with
		// a leading slash and no trailing one.
		string stPath = null;

		if ( go ) {
			stPath = string.Empty;
			Transform parent = go.transform;
			while ( parent ) {
				stPath = "/" + parent.name + stPath;
				parent = parent.parent;
			}
		}

		return stPath;
	}

	/// <summary>
	/// オブジェクト配下の子階層の個数取得
	/// </summary>
	public static int GetTotalChildren ( Transform obj )
	{
		// Starts from the direct child count and adds each child's own descendant total
		// recursively, so every descendant is counted but obj itself is not: two children with one
		// child each give 2 + 1 + 1 = 4. The loop bound is captured before count grows.
		int count = obj.childCount;
		Transform child;

		for ( int cnt = 0, end = count; cnt < end; ++ cnt ) {
			child = obj.GetChild( cnt );
			count += GetTotalChildren( child );
		}

		return count;
	}

	/// <summary>
	/// オブジェクト配下の子階層のリスト取得
	/// </summary>
	public static ArrayList GetTotalChildrenList ( Transform obj, bool withInactive )
	{
		// GetComponentsInChildren also returns obj's own Transform, so the capacity is one less
		// and that entry is skipped below; inactive descendants appear only when withInactive is
		// true.
		Transform[] trans = obj.GetComponentsInChildren<Transform>( withInactive );
		Transform thisTrans = obj.transform;
        ArrayList list = new ArrayList( Mathf.Max( trans.Length - 1, 0 ) );

		foreach ( Transform b in trans ) {
			//	自身の階層は弾く
			if ( thisTrans.Equals( b ) ) {
				continue;
			}
			list.Add( b.gameObject );
		}

		return list;
	}
	/// <summary>
	/// Overload that leaves inactive descendants out.
	/// </summary>
	public static ArrayList GetTotalChildrenList ( Transform obj )
	{
		return GetTotalChildrenList( obj, false );
	}

	/// <summary>
	/// オブジェクト配下の子階層のリスト取得
	/// </summary>
	public static List<GameObject> GetTotalChildrenList ( GameObject obj, bool withInactive )
	{
		// Same walk as the Transform overload, returning a typed List<GameObject> instead of an
		// ArrayList.
		Transform[] trans = obj.GetComponentsInChildren<Transform>( withInactive );
		Transform thisTrans = obj.transform;
        List<GameObject> list = new List<GameObject>( Mathf.Max( trans.Length - 1, 0 ) );

		foreach ( Transform b in trans ) {
			//	自身の階層は弾く
			if ( thisTrans.Equals( b ) ) {
				continue;
			}
			list.Add( b.gameObject );
		}

		return list;
	}
	public static List<GameObject> GetTotalChildrenList ( GameObject obj )
	{
		return GetTotalChildrenList( obj, false );
	}

	/// <summary>
	/// メモリーサイズの文字列取得
	/// </summary>
	public static string GetMemorySizeString ( long size, int accuracy )
	{
		// Below 1024 the value stays in bytes with no prefix, below MB it is divided by KB, and
		// anything larger by MB, so gigabyte sizes still print in MB.
		string str = string.Empty;
		float num;

		if ( size < 1024 ) {
			num = size;
		}
		else if ( size < MB ) {
			num = size / fKB;
			str = "K";
		}
		else {
			num = size / fMB;
			str = "M";
		}

		// Builds a composite format such as "{0:f3}{1}B" or "{0:d}{1}B": 1536 bytes with accuracy
		// 3 gives "1.500KB", and with accuracy 0 gives "1KB".
		string buf = "{0";

		bool isFractional = accuracy > 0;
		if ( isFractional ) {
			buf += ":f" + accuracy.ToString();
		}
		else {
			buf += ":d";
		}

		buf += "}{1}B";

		if ( isFractional ) {
			return string.Format( buf, num, str );
		}

		// The "d" specifier only accepts integers, so the value is truncated here rather than
		// rounded: 1.9 KB prints as "1KB".
		return string.Format( buf, (int)num, str );
	}

	public static string GetMemorySizeString ( long size )
	{
		// Three decimal places by default.
		return GetMemorySizeString( size, 3 );
	}

	/// <summary>
	/// アニメーション再生/停止の設定
	/// </summary>
	//	再生/停止を指定
    public static void PauseAnimation ( GameObject obj, bool pause )
	{
		// Only the state of the component's default clip is touched; speed 0 freezes it at its
		// current time and 1 resumes the normal rate, while other clips keep their speed.
		if ( obj != null ) {
			Animation anim = obj.GetComponent<Animation>();
            if ( anim != null && anim.clip != null ) {
				AnimationState state = anim[ anim.clip.name ];
				if ( state != null ) {
					state.speed = pause ? 0 : 1;
				}
			}
		}
	}
	//	再生(アニメーション名の受け渡し付き)
	public static void PauseAnimation ( GameObject obj, ref string animName, bool pause )
	{
		// Looks the state up by the given name instead of the default clip; the name is passed by
		// ref but never written.
		if ( obj != null ) {
			Animation anim = obj.GetComponent<Animation>();
            if ( anim != null ) {
				AnimationState state = anim[ animName ];
				if ( state != null ) {
					state.speed = pause ? 0 : 1;
				}
			}
		}
	}

	//	アニメーションを開始位置か終端位置へ飛ばす
	public static void SetAnimationState ( GameObject obj, bool start )
	{
		// Leaves the component disabled after the pose is applied.
		SetAnimationState( obj, start, false );
	}
	public static void SetAnimationState ( GameObject obj, bool start, bool enabled )
	{
		if ( obj ) {
			// A missing Animation component is caught by the null check in the Animation overload.
			SetAnimationState( obj.GetComponent<Animation>(), start, enabled );
		}
	}
	public static void SetAnimationState ( Animation anim, bool start, bool enabled )
	{
		if ( anim != null ) {
			AnimationClip clip = anim.clip;
			if ( clip != null ) {
				// The component is enabled before sampling so that Sample applies the pose; the
				// requested enabled flag is restored at the end.
				if ( !anim.enabled ) {
					anim.enabled = true;
				}
				AnimationState ast = anim[ clip.name ];
				if ( ast != null ) {
					ast.enabled = true;
					ast.weight = 1.0f;
					// Full weight with normalizedTime 0 or 1 selects the first or last frame of
					// the default clip; Sample writes that pose to the object at once and Stop
					// then halts playback so the pose stays put.
					ast.normalizedTime = start ? 0 : 1;
				}

				anim.Sample();
				anim.Stop();
			}

			// Runs even when there is no default clip, so the component always ends with the
			// requested enabled value.
			if ( anim.enabled != enabled ) {
				anim.enabled = enabled;
			}
		}
	}
	/// <summary>
	/// Like SetAnimationState, but rewinds every state on the component to time zero instead of
	/// only the default clip, then samples and stops.
	/// </summary>
	public static void Reset ( Animation anim, bool enabled )
	{
		if ( anim != null ) {
			if ( !anim.enabled ) {
				anim.enabled = true;
			}

			foreach ( AnimationState ast in anim ) {
				if ( ast == null ) {
					continue;
				}
				ast.enabled = true;
				ast.weight = 1.0f;
				ast.normalizedTime = 0;
			}
			anim.Sample();
			anim.Stop();

			if ( anim.enabled != enabled ) {
				anim.enabled = enabled;
			}
		}
	}

	public static void Release ( Animation anim )
	{
		if ( !anim ) {
			return;
		}

		anim.Stop();

		// States are copied into an array first because clips are removed below, which would
		// change the collection being enumerated; idx starts at -1 so the pre-increment fills slot
		// 0 first, and the size comes from GetClipCount.
		int idx = -1;
		int count = anim.GetClipCount();
		AnimationState[] tbl = new AnimationState[ count ];

		foreach ( AnimationState ast in anim ) {
			tbl[ ++ idx ] = ast;
		}

		for ( idx = 0; idx < count; idx ++ ) {
			AnimationState ast;
			// The assignment doubles as a liveness test of the state; its clip is removed from the
			// component, then the slot is disabled and nulled through the ref overload.
			if ( ast = tbl[ idx ] ) {
				anim.RemoveClip( ast.clip );
			}
			Release( ref tbl[ idx ] );
		}

		// With all clips removed, the default clip is cleared and the component disabled.
		anim.clip = null;
		anim.enabled = false;
	}


	/// <summary>
	/// Disables a live, enabled state and nulls the caller's variable.
	/// </summary>
	public static void Release ( ref AnimationState ast )
	{
		if ( ast && ast.enabled ) {
			ast.enabled = false;
		}
		ast = null;
	}
	/// <summary>
	/// Disables each live state, then empties the list and nulls the caller's variable.
	/// </summary>
	public static void Release( ref List<AnimationState> list )
	{
        if ( list != null ) {
			foreach ( AnimationState ast in list ) {
				if ( ast && ast.enabled ) {
					ast.enabled = false;
				}
			}
			list.Clear();
			list = null;
		}
	}

	/// <summary>
	/// Hides the renderer, stops light probe use, destroys only those shared materials that are
	/// runtime copies through Delete(Material[]), then leaves it an empty material array; skinned
	/// renderers also drop their bones and mesh.
	/// </summary>
	public static void Release ( Renderer rd )
	{
		if ( !rd ) {
			return;
		}

		if ( rd.enabled ) {
			rd.enabled = false;
		}
		rd.useLightProbes = false;
		rd.probeAnchor = null;
		Delete( rd.sharedMaterials );
		rd.materials = new Material[ 0 ];

		SkinnedMeshRenderer r = rd as SkinnedMeshRenderer;
		if ( r ) {
			r.bones = new Transform[ 0 ];
			r.sharedMesh = null;
		}
	}

	/// <summary>
	/// Clears the mesh data in place; the Mesh object itself is not destroyed.
	/// </summary>
	public static void Release ( Mesh ms )
	{
		if ( !ms ) {
			return;
		}

		ms.Clear();
	}

	public static void Release ( MeshFilter mf )
	{
		if ( !mf ) {
			return;
		}

		// Only a mesh that IsInstanceCopy reports as a runtime copy is cleared; any other mesh
		// keeps its data and is only detached by assigning null.
		Mesh ms = mf.sharedMesh;
		if ( IsInstanceCopy( ms ) ) {
			ms.Clear();
		}
		mf.mesh = null;
	}

	public static void Release ( Camera cam )
	{
		if ( !cam ) {
			return;
		}

		// The camera is disabled, an Animation on the same object is released, and the render
		// texture is detached without being destroyed.
		if ( cam.enabled ) {
			cam.enabled = false;
		}
		Release( cam.GetComponent<Animation>() );
		cam.targetTexture = null;
	}

	public static void Release ( Projector prj )
	{
		if ( !prj ) {
			return;
		}

		// Disabled and its material detached; the material itself is not destroyed here.
		if ( prj.enabled ) {
			prj.enabled = false;
		}
		prj.material = null;
	}
	public static bool Release ( ParticleSystem ps )
	{
		if ( !ps ) {
			return false;
		}

		// Emission is turned off before stopping so nothing new spawns; returns true only when
		// live particles existed and were wiped with an empty array, false for a null or already
		// empty system.
		var em = ps.emission;
		if ( em.enabled ) {
			em.enabled = false;
		}

		if ( ps.isPlaying ) {
			ps.Stop();
		}

		int pc = ps.particleCount;
		bool result = pc > 0;
		if ( result ) {
			ps.SetParticles( new ParticleSystem.Particle[ 0 ], 0 );
		}

		return result;
	}

	public static void Release ( ref GameObject[] tbl )
	{
		// The typed ref overloads null every element through Release(Array) and then the caller's
		// variable; the referenced objects themselves are not destroyed.
		Release( tbl as Array );
		tbl = null;
	}
	public static void Release ( ref MonoBehaviour[] tbl )
	{
		Release( tbl as Array );
		tbl = null;
	}
	public static void Release ( ref Transform[] tbl )
	{
		Release( tbl as Array );
		tbl = null;
	}
	public static void Release ( ref SkinnedMeshRenderer[] tbl )
	{
		Release( tbl as Array );
		tbl = null;
	}
	public static void Release ( ref ParticleSystem[] tbl )
	{
		Release( tbl as Array );
		tbl = null;
	}
	public static void Release ( Array array )
	{
		if ( array != null ) {
			// Array.Clear resets every element to its default value; a null array is ignored.
			Array.Clear( array, 0, array.Length );
		}
	}
	public static void Release<T>( List<T> list )
	{
		if ( list != null ) {
			// Clears the list but leaves the caller's variable pointing at it.
			list.Clear();
		}
	}
	public static void Release( ref List<GameObject> list )
	{
		// Same as the generic overload, then nulls the caller's variable.
		Release<GameObject>( list );
		list = null;
	}

	public static void DeleteObject ( UnityEngine.Object obj, bool forceDelete )
	{
        // Destroys obj when forced or when its instance ID marks it as a runtime copy; otherwise
        // nothing happens, so an object that fails IsInstanceCopy survives unless forceDelete is
        // set.
        if (forceDelete || IsInstanceCopy(obj)) {
			UnityEngine.Object.Destroy( obj );
		}
	}
	public static void Delete ( Material mtr )
	{
		// Its shader and main texture are destroyed only if they are runtime copies too, and the
		// material itself last.
		if ( IsInstanceCopy( mtr ) ) {
			DeleteObject( mtr.shader, false );
			DeleteObject( mtr.mainTexture, false );
			UnityEngine.Object.Destroy( mtr );
		}
	}
	public static void Delete ( Mesh ms )
	{
		if ( IsInstanceCopy( ms ) ) {
			UnityEngine.Object.Destroy( ms );
		}
	}
	public static void Delete ( MeshFilter mf )
	{
		// The whole body runs only when the filter component itself passes IsInstanceCopy; its
		// shared mesh then goes through Delete(Mesh), which keeps meshes that are not runtime
		// copies.
		if ( IsInstanceCopy( mf ) ) {
			Delete( mf.sharedMesh );
			UnityEngine.Object.Destroy( mf );
		}
	}
	public static void Delete ( Collider c )
	{
		// A mesh collider's mesh is detached before Delete so a mesh that is not a runtime copy is
		// only dereferenced; the collider itself is always destroyed because forceDelete is true.
		MeshCollider meshCol = c as MeshCollider;
		if ( meshCol ) {
			Mesh ms = meshCol.sharedMesh;
			meshCol.sharedMesh = null;
			Delete( ms );
		}
		if ( c.enabled ) {
			c.enabled = false;
		}
		DeleteObject( c, true );
	}
	public static void Delete ( ParticleSystem ps )
	{
		if ( !ps ) {
			return;
		}

		// The renderer is released before the system is stopped and cleared; the component is then
		// destroyed only if it is a runtime copy.
		Renderer rd = ps.GetComponent<Renderer>();
		if ( rd ) {
			Release( rd );
		}

		Release( ps );

		DeleteObject( ps, false );
	}
	public static void Delete ( Material[] tbl )
	{
		// Each slot is nulled before its material is deleted, so the caller's array keeps no
		// reference to destroyed objects; a null array gives length 0 and does nothing.
		int length = GetValidLength( tbl );
		for ( int i = 0; i < length; ++ i ) {
			var d = tbl[ i ];
			tbl[ i ] = null;
			if ( d = d ) {
				Delete( d );
			}
		}
	}
	public static void Delete ( Collider[] tbl )
	{
		int length = GetValidLength( tbl );
		for ( int i = 0; i < length; ++ i ) {
			var d = tbl[ i ];
			tbl[ i ] = null;
			if ( d = d ) {
				Delete( d );
			}
		}
	}
	public static void Delete ( ParticleSystem[] tbl )
	{
		int length = GetValidLength( tbl );
		for ( int i = 0; i < length; ++ i ) {
			var d = tbl[ i ];
			tbl[ i ] = null;
			// Null entries pass straight through, since Delete(ParticleSystem) returns early for
			// them.
			Delete( d );
		}
	}
	public static void DeleteCollider( GameObject go )
	{
		if( !go ) {
			return;
		}

		// Includes inactive descendants and the root's own colliders, so every collider in the
		// hierarchy is destroyed.
		Collider[] cols = go.GetComponentsInChildren<Collider>( true );
		Delete( cols );
	}

	public static float CalcXZMagnitude ( ref Vector3 v )
    {
		float r = CalcXZSqrMagnitude( ref v );
		// Squared values under 0.00001 are returned as 0, skipping Sqrt on near-zero input.
		return r >= 0.00001f ? Mathf.Sqrt( r ) : 0f;
	}
	public static float CalcXZSqrMagnitude ( ref Vector3 v )
    {
		// Full horizontal squared length plus only the part of |y| beyond 0.5, so height within
		// half a unit is ignored: (3, 1.5, 4) gives 9 + 16 + 1² = 26, while (3, 0.4, 4) gives 25.
		float r = v.x * v.x + v.z * v.z;
		float d = ( v.y >= 0f ? v.y : -v.y ) - 0.5f;
		if ( d > 0 ) {
			r += d * d;
		}
		return r;
	}
	public static float CalcXZDistance ( ref Vector3 v1, ref Vector3 v2 )
    {
		float r = CalcXZSqrDistance( ref v1, ref v2 );
		return r >= 0.00001f ? Mathf.Sqrt( r ) : 0f;
	}
	public static float CalcXZSqrDistance ( ref Vector3 v1, ref Vector3 v2 )
    {
		// Same rule applied to the difference v2 - v1, with the 0.5 dead band on the height
		// difference.
		float x = v2.x - v1.x;
		float z = v2.z - v1.z;
		float r = x * x + z * z;
		float d = v2.y - v1.y;
		d = ( d >= 0f ? d : -d ) - 0.5f;
		if ( d > 0 ) {
			r += d * d;
		}
		return r;
	}
	public static Quaternion Normalize ( Quaternion q )
    {
		// Each component is divided by the 4D length; a zero quaternion, which has no direction,
		// becomes identity instead of dividing by zero.
		float qd = Mathf.Sqrt( Quaternion.Dot( q, q ) );
		Quaternion r;
        if (qd > 0f) {
			r = new Quaternion( q.x / qd, q.y / qd, q.z / qd, q.w / qd );
		}
		else {
			r = Quaternion.identity;
		}
		return r;
	}
	public static float GetMinimumSideLength ( Mesh ms )
    {
		float r = 0f;
		if ( ms ) {
			int[] tris = ms.triangles;
			Vector3[] vtxs = ms.vertices;
            // Only the first triangle's three edges are measured, since length is forced to 3
            // below: corners (0,0,0), (1,0,0), (0,2,0) give edges 1, √5 and 2, so the result is 1.
            // A null mesh or fewer than three indices returns 0.
            int length = GetValidLength(tris);
			if ( length >= 3 ) {
				Vector3 dv = new Vector3();
				int vi0;
				int vi1 = 0;
				int i = 0;
                r = float.MaxValue;
				length = 3; // ポリゴンは三角形が基本
				for ( ; i < length; ++ i ) {
					// vi1 wraps from 2 back to 0 so the third edge closes the triangle.
					vi1 = vi0 = i;
					if ( ++ vi1 >= length ) {
						vi1 = 0;
					}
					vi0 = tris[ vi0 ];
					vi1 = tris[ vi1 ];
					dv.x = vtxs[ vi1 ].x - vtxs[ vi0 ].x;
					dv.y = vtxs[ vi1 ].y - vtxs[ vi0 ].y;
					dv.z = vtxs[ vi1 ].z - vtxs[ vi0 ].z;
					float len = dv.magnitude;
                    r = Mathf.Min(len, r);
				}
			}
		}
		return r;
	}

	/// <summary>
	/// 指定されたオブジェクトの描画範囲の１辺の最小値を算出
	/// </summary>
	/// <returns>1辺の長さ</returns>
	/// <param name="go">Object.</param>
	public static float GetMinimumSideLength ( GameObject go )
    {
		float r = 0f;
		if ( go ) {
			// Reads sharedMesh, so no per-object mesh copy is made; without a MeshFilter the
			// result is 0.
			MeshFilter mf = go.GetComponent<MeshFilter>() as MeshFilter;
			if ( mf ) {
				Mesh ms = mf.sharedMesh;
				r = RuntimeMisc.GetMinimumSideLength( ms );
			}
		}
		return r;
	}
	public static Color GetGray ( float level )
    {
		// The three-argument Color constructor sets alpha to 1.
		return new Color( level, level, level );
	}
	public static Color SetColorAlpha ( Color color, float alpha )
	{
		Color r = color;
		r.a = alpha;
		return r;
	}
	public static void SetColorRate ( ref Color color, float rate )
	{
		// Scales RGB in place with no clamping, so rate 2 turns 0.6 into 1.2; alpha is untouched.
		color.r *= rate;
		color.g *= rate;
		color.b *= rate;
	}
	public static bool IsInstanceCopy ( UnityEngine.Object obj )
	{
		bool r = false;
		if ( obj ) {
			// An object counts as a runtime copy when its instance ID is negative; null or
			// destroyed objects never count. The Delete and Release paths that spare other objects
			// all rely on this test.
			int id = obj.GetInstanceID();
			r = id < 0 ;
		}
		return r;
	}

	//	コライダーを複製する
	public static Collider CopyCollider ( Collider cld )
	{
		// Builds a new, unparented GameObject holding a collider of the same exact type with its
		// shape values copied; subclasses and other collider types, MeshCollider included, destroy
		// the new object and return null. The sphere case copies radius alone.
		Collider r = null;

		if ( cld ) {
			System.Type type = cld.GetType();
			GameObject go = new GameObject();
			if ( go ) {
				if ( type.Equals( typeof( BoxCollider ) ) ) {
					BoxCollider bc = go.AddComponent<BoxCollider>();
					BoxCollider src = cld as BoxCollider;
					bc.center = src.center;
					bc.size = src.size;
					r = bc;
				}
				else if ( type.Equals( typeof( SphereCollider ) ) ) {
					SphereCollider sp = go.AddComponent<SphereCollider>();
					SphereCollider src = cld as SphereCollider;
					sp.radius = src.radius;
					r = sp;
				}
				else if ( type.Equals( typeof( CapsuleCollider ) ) ) {
					CapsuleCollider cc = go.AddComponent<CapsuleCollider>();
					CapsuleCollider src = cld as CapsuleCollider;
					cc.center = src.center;
					cc.height = src.height;
					cc.radius = src.radius;
					cc.direction = src.direction;
					r = cc;
				}
				else {
					UnityEngine.Object.Destroy( go );
				}
			}
		}

		return r;
	}

	/// <summary>
	/// 指定した設定値(移動距離、初速、加速度)で到達可能な最小時間を計算
	/// </summary>
	/// <returns>時間(秒)</returns>
	/// <param name="length">移動距離</param>
	/// <param name="speed0">初速</param>
	/// <param name="accele">加速度</param>
	public static float CalcMovingTime ( float length, float speed0, float accele )
	{
		// Solves length = v·t + ½·a·t² using the magnitude of the acceleration: final speed is
		// √(v² + 2·a·length) and time is (final − v) / a. Length 10, speed 0, acceleration 2 gives
		// √40 / 2 ≈ 3.16 s; with no acceleration it is length / speed, and with neither the result
		// stays float.MaxValue.
		float time = float.MaxValue;

		float threahold = 0.0f;
		float accel = accele;	//	加速度
		if ( accel < threahold ) {
			accel = -accel;
		}

		float len = length;	//	len / speed0 == speed1 / accelerate; と速度１に戻るまでの移動距離
		float alpha = accel * 2.0f;
		float spd0  = speed0;
		float spd02 = spd0 * spd0;
		float chk   = speed0 * accele;
		// When speed and acceleration have opposite signs, the distance v² / 2a needed to stop is
		// added and the motion is timed from rest over the longer path: speed 2 against
		// acceleration -1 adds 2 units.
		if ( chk < threahold ) {
			chk 	  = spd02 / alpha;
			len      += chk;
			spd0	  = threahold;
			spd02     = threahold;
		}
		else if ( spd0 < 0 ) {
			spd0 = -spd0;
		}

		if ( accel > threahold ) {
			chk = len * alpha;
			// A negative length is used as its absolute value.
			if ( chk < threahold ) {
				chk = -chk;
			}
			chk += spd02;
			if ( chk > threahold ) {
				chk = Mathf.Sqrt( chk );	//	移動距離から到達可能な初速
				time = chk - spd0;
				time /= accel;
			}
		}
		else if ( spd0 > threahold ) {
			time = length / spd0;
		}

		return time;
	}

	public static int GetValidLength ( System.Array array )
	{
        // Null counts as length 0, letting callers loop without a separate check.
        return array != null ? array.Length : 0;
	}

	public static int GetValidCount ( System.Collections.ICollection list )
	{
		// Null counts as 0 elements.
		return list != null ? list.Count : 0;
	}

	public static int[] CompressUshort ( int[] tbl )
	{
		// Keeps the low 16 bits of each value, two per int, even index in the low half and odd
		// index in the high half, after a header slot holding the original count. {1, 2, 3}
		// becomes {3, 0x00020001, 3}; null or empty input returns an empty array.
		int[] ret = null;
		int length = GetValidLength( tbl );

		if ( length > 0 ) {
			int arrayLen = ( length + 1 ) / 2;
			int ai = 0;
			int vi, value;
			int temp = 0;

			arrayLen += 1;
			ret = new int[ arrayLen ];

			vi = ai = 0;
			ret[ ai ] = length;
			bool high = false;
			while ( vi < length ) {
				value = tbl[ vi ];
				// For the last value of an odd-length input there is no partner, so control falls
				// through and stores it alone in the low half.
				if ( !high ) {
					temp = (ushort)value;
					++ vi;
					if ( vi < length ) {
						high = !high;
						continue;	//	上位ビットを格納するために次のデータ取得
					}
				}
				else {
					temp |= ( value << 16 );
				}
				ret[ ++ ai ] = temp;
				++ vi;
				high = !high;
			}
		}
		else {
			ret = new int[ 0 ];
		}

		return ret;
	}

	public static int GetDecompressUshort ( int[] tbl, int index )
	{
		int value = GetValidLength( tbl );
		if ( value > 0 ) {
			int maxLen = tbl[ 0 ];
            // Index i lives in slot 1 + i / 2, in the high half when i is odd: with {3,
            // 0x00020001, 3}, index 1 reads 0x00020001 >> 16 = 2. The ushort cast drops any sign
            // bits the shift carried in. A null or empty table returns 0.
            int pos = index >> 1;

            if (pos < maxLen) {
                value = tbl[ ++ pos ];

                pos = (index % 2);
                if ( pos != 0 ) {
                    value >>= 16;
                }

                value = (ushort)value;
            }
        }
		return value;
	}
	public static int GetMaxDecompressUshort ( int[] tbl )
	{
		// Returns the header count, or 0 for a null or empty table.
		int value = GetValidLength( tbl );
		if ( value > 0 ) {
			value = tbl[ 0 ];
		}
		return value;
	}
    public static void ObjectArray_NameSort<T>(ref T[] array) where T : UnityEngine.Object
    {
        // Selection sort on GetCost values computed once up front; costs and objects are swapped
        // together so the two arrays stay aligned. Equal costs keep no guaranteed order, and null
        // entries cost 0.
        if (null == array || array.Length < 1)
        {
            return;
        }
        int length = array.Length;
        int[] tbl = new int[length];
        T swap;
        for (int i = 0; i < length; ++i)
        {
            tbl[i] = GetCost(array[i], true);
        }
        for (int i = 0; i < length - 1; ++i)
        {
            int min = tbl[i];
            int mi = i;
            for (int j = i + 1; j < length; ++j)
            {
                if (tbl[j] < min)
                {
                    min = tbl[j];
                    mi = j;
                }
            }
            if (mi != i)
            {
                tbl[mi] = tbl[i];
                tbl[i] = min;

                swap = array[mi];
                array[mi] = array[i];
                array[i] = swap;
            }
        }
    }

    private static int GetCost(UnityEngine.Object obj, bool useUnderbar)
    {
        int retValue = 0;

        if (null == obj)
        {
            return retValue;
        }

        // Digits anywhere in the name join into one decimal number, every other character adds its
        // code minus the space code, and with useUnderbar the scan stops at the first "__". The
        // result is that sum × 1000 plus the number: "ab12" gives (65 + 66) × 1000 + 12 = 131012
        // and "ab3" gives 131003.
        char[] buf = obj.name.ToCharArray();
        int length = buf.Length;
        int num = 0;
        for (int i = 0; i < length; ++i)
        {
            if (useUnderbar && i + 1 < length && buf[i] == '_' && buf[i + 1] == '_')
            {
                break;
            }
            if (buf[i] <= '9' && '0' <= buf[i])
            {
                num = num * 10 + (buf[i] - '0');
            }
            else
            {
                retValue += buf[i] - ' ';
            }
        }

        return (retValue * 1000) + num;
    }

    private static int KvpStringSort(KeyValuePair<string, UnityEngine.Object> kvp1, KeyValuePair<string, UnityEngine.Object> kvp2)
    {
        // Culture-sensitive string comparison of the keys.
        return string.Compare(kvp1.Key, kvp2.Key);
    }
    public static void NameSort<T> (T[] tbl) where T : UnityEngine.Object
    {
        // Sorts by name with "/" and the instance ID appended, so equal names get a fixed order by
        // the ID's text; null, empty and one-element arrays are left as they are.
        int total = tbl != null ? tbl.Length : 0;
        if (total <= 1)
        {
            return;
        }
        List<KeyValuePair<string, UnityEngine.Object>> list = new List<KeyValuePair<string, UnityEngine.Object>>(total);
        for (int i = 0; i < total; ++i)
        {
            UnityEngine.Object obj = tbl[i];
            string name = obj.name + '/' + obj.GetInstanceID().ToString();
            list.Add(new KeyValuePair<string, UnityEngine.Object>(name, obj));
        }
        list.Sort(KvpStringSort);

        for (int i = 0; i < total; ++i)
        {
            tbl[i] = list[i].Value as T;
        }
    }
	public static float CalcAccelerate ( float from, float to, float t )
	{
        // Ease-in: the weight 1 − cos(πt/2) starts slowly, so t = 0.5 lands about 0.293 of the way
        // from `from` to `to`.
        return Mathf.Lerp(from, to, 1 - Mathf.Cos( Mathf.PI * t * 0.5f ));
    }
	public static float CalcDecelerate ( float from, float to, float t )
	{
		// Ease-out: the weight sin(πt/2) starts fast, so t = 0.5 lands about 0.707 of the way.
		return Mathf.Lerp( from, to, Mathf.Sin( Mathf.PI * t * 0.5f ) );
	}
	public static int CompareComponentsInChildren ( GameObject g1, GameObject g2, bool ignoreCheckChildrenName )
	{
        // Returns -1 unless the first hierarchy fits into the second: matching component types at
        // each level, and every child matched by a distinct child of the other, by name unless
        // ignoreCheckChildrenName. A non-negative result is how many of the second's top-level
        // children stayed unmatched; a null input gives -1.
        int compare = -1;

		if ( g1 && g2 ) {
			GameObject r = g1, o = g2;

			int n1 = g1.GetInstanceID();
			int n2 = g2.GetInstanceID();

			//	ユーザーの使用する実態のあるもの(ID有)を優先するように調整
			n1 = n1 < 0 ? -1 : 1;
			// When exactly one of the two has a positive instance ID, that one becomes r, the side
			// whose children must all be matched.
			n2 = n2 < 0 ? -1 : 1;
			if ( ( n1 * n2 ) < 0 && n2 > 0 ) {
				r = g2;
				o = g1;
			}

			compare = CompareComponents( r, o );
			if ( compare >= 0 ) {
				Transform trans = r.transform;
				Transform other = o.transform;

				int c1 = trans.childCount;
				int c2 = other.childCount;
				if ( c1 > 0 || c2 > 0 ) {
					// Both child lists are sorted by name so the greedy pass below meets the same
					// names in the same order.
					List<Transform> list1 = new List<Transform>( c1 );
					List<Transform> list2 = new List<Transform>( c2 );

					for ( n1 = 0; n1 < c1; ++ n1 ) {
						list1.Add( trans.GetChild( n1 ) );
					}
					for ( n1 = 0; n1 < c2; ++ n1 ) {
						list2.Add( other.GetChild( n1 ) );
					}
					list1.Sort( new CompareName<Transform>() );
					list2.Sort( new CompareName<Transform>() );

					GameObject go1;

					// Each child of r takes the first child of o that passes the name check and
					// compares as non-negative recursively; both are removed and the indices step
					// back so the loops continue at the same positions.
					for ( int i = 0; i < c1; ++ i ) {
						trans = list1[ i ];
						go1 = trans.gameObject;
						for ( int j = 0; j < c2; ++ j ) {
							other = list2[ j ];

							if ( !ignoreCheckChildrenName ) {
								if ( !go1.name.Equals( other.name ) ) {
									continue;
								}
							}

							n1 = CompareComponentsInChildren( go1, other.gameObject, ignoreCheckChildrenName );
							if ( n1 < 0 ) {
								continue;
							}

							list1.RemoveAt( i );
							-- i;
							-- c1;

							list2.RemoveAt( j );
							-- j;
							-- c2;
							break;
						}
					}

					// Any unmatched child of r means failure; otherwise c1 is 0 and the result is
					// the count of o's leftover children.
					compare = c1 > 0 ? -1 : c2 - c1;

					list1.Clear();
					list2.Clear();
				}
			}
		}

		return compare;
	}

	public static int CompareComponents ( GameObject g1, GameObject g2 )
	{
		// Returns 0 when both objects hold the same number of components and each component type
		// on g1 pairs with a distinct one of the same type on g2, else -1. Every match removes one
		// from each list, so duplicates must match in number: two BoxColliders against a
		// BoxCollider and a Light fails.
		int cmp = -1;
		List<Component> list1 = new List<Component>( g1.GetComponents<Component>() );
		List<Component> list2 = new List<Component>( g2.GetComponents<Component>() );
		if ( list1.Count == list2.Count ) {
			Component com1, com2;
			Type t1, t2;

			for ( int i = 0, n1 = list1.Count; i < n1; ++ i ) {
				com1 = list1[ i ];
				t1 = com1.GetType();
				for ( int j = 0, n2 = list2.Count; j < n2; ++ j ) {
					com2 = list2[ j ];
					t2 = com2.GetType();
					if ( !t1.Equals( t2 ) ) {
						continue;
					}
					list2.RemoveAt( j );
					list1.RemoveAt( i );
					-- i;
					-- n1;
					break;
				}
			}

			if ( list1.Count == 0 ) {
				cmp = list2.Count - list1.Count;
			}
		}
		list1.Clear();
		list2.Clear();

		return cmp;
	}

	public static bool CollectUnityReferenceObject ( object obj, List<UnityEngine.Object> list )
	{
		// Adds obj and the assets it directly holds to list without duplicates, returning true
		// when obj's type is one handled here, even if the object is destroyed. The first five
		// types are compared exactly, so their subclasses fall through; Renderer, Collider and
		// Joint use as and so cover subclasses. obj must not be null.
		Type type = obj.GetType();

        if (typeof(Material).Equals(type)) {
			Material mtr = obj as Material;
			if ( mtr ) {
				if ( !list.Contains( mtr ) ) {
					list.Add( mtr );
				}
				Texture tex = mtr.mainTexture;
				if ( tex && !list.Contains( tex ) ) {
					list.Add( tex );
				}
				Shader shd = mtr.shader;
				if ( shd && !list.Contains( shd ) ) {
					list.Add( shd );
				}
			}
			return true;
		}

		if ( typeof( UnityEngine.Animation ).Equals( type ) ) {
			UnityEngine.Animation ani = obj as UnityEngine.Animation;
			if ( ani ) {
				if ( !list.Contains( ani ) ) {
					list.Add( ani );
				}
				int n = ani.GetClipCount();
				if ( n > 0 ) {
					try {
						AnimationClip clip;
						// Errors while enumerating states are logged with the object's hierarchy
						// path instead of propagating.
						foreach ( AnimationState st in ani ) {
							clip = st.clip;
							if ( clip && !list.Contains( clip ) ) {
								list.Add( clip );
							}
						}
					}
					catch ( Exception e ) {
						Debug.LogError( e.Message + string.Format( "\n -> {0}", GetHierarchyPath( ani.gameObject ) ) );
					}
				}
			}
			return true;
		}

		if ( typeof( MeshFilter ).Equals( type ) ) {
			MeshFilter mf = obj as MeshFilter;
			if ( mf ) {
				if ( !list.Contains( mf ) ) {
					list.Add( mf );
				}
				Mesh ms = mf.sharedMesh;
				if ( ms && !list.Contains( ms ) ) {
					list.Add( ms );
				}
			}
			return true;
		}

		if ( typeof( Camera ).Equals( type ) ) {
			Camera cam = obj as Camera;
			if ( cam ) {
				if ( !list.Contains( cam ) ) {
					list.Add( cam );
				}
				Texture tex = cam.targetTexture;
				if ( tex && !list.Contains( tex ) ) {
					list.Add( tex );
				}
			}
			return true;
		}

		if ( typeof( Projector ).Equals( type ) ) {
			Projector prj = obj as Projector;
			if ( prj ) {
				if ( !list.Contains( prj ) ) {
					list.Add( prj );
				}
				Material mtr = prj.material;
				if ( mtr && !list.Contains( mtr ) ) {
					list.Add( mtr );
				}
			}
			return true;
		}

		Renderer rd = obj as Renderer;
		if ( rd ) {
			if ( !list.Contains( rd ) ) {
				list.Add( rd );
			}
			Material[] tbl = rd.sharedMaterials;
			foreach ( Material mtr in tbl ) {
				if ( mtr ) {
					// Each material goes through the Material branch, so its main texture and
					// shader are collected as well.
					CollectUnityReferenceObject( mtr, list );
				}
			}

			Transform trans = rd.probeAnchor;
			if ( trans && !list.Contains( trans ) ) {
				list.Add( trans );
			}

			ParticleSystemRenderer psr = rd as ParticleSystemRenderer;
			if ( psr ) {
				Mesh mesh = psr.mesh;
				if ( mesh && !list.Contains( mesh ) ) {
					list.Add( mesh );
				}
			}
			return true;
		}

		Collider col = obj as Collider;
		if ( col ) {
			if ( !list.Contains( col ) ) {
				list.Add( col );
			}
			Rigidbody rb = col.attachedRigidbody;
			if ( rb && !list.Contains( rb ) ) {
				list.Add( rb );
			}

			MeshCollider mc = col as MeshCollider;
			if ( mc ) {
				Mesh mesh = mc.sharedMesh;
				if ( mesh && !list.Contains( mesh ) ) {
					list.Add( mesh );
				}
			}
			return true;
		}

		Joint jnt = obj as Joint;
		if ( jnt ) {
			if ( !list.Contains( jnt ) ) {
				list.Add( jnt );
			}
			Rigidbody rb = jnt.connectedBody;
			if ( rb && !list.Contains( rb ) ) {
				list.Add( rb );
			}
			return true;
		}

		return false;
	}

	public static bool CallRelease ( UnityEngine.Object obj, Type type )
	{
		// Invokes the first parameterless method named Release that the flags find on type.
		// Returns false for a null obj and when the last Release seen takes parameters; returns
		// true after invoking, and also when type has no method named Release, so true alone does
		// not mean a call happened.
		bool can = obj != null;
		if ( can ) {
			MethodInfo[] list = type.GetMethods( m_BindingFlagsBase );
			can = list != null;
			if ( can ) {
				foreach ( MethodInfo mi in list ) {
					if ( !m_MethodRelease.Equals( mi.Name ) ) {
						continue;
					}
					ParameterInfo[] pi = mi.GetParameters();
					can = pi.Length <= 0;
					if( !can ) {
						continue;
					}
					mi.Invoke( obj, null );
					break;
				}
			}
		}
		return can;
	}

	public static void ReleaseAndDelete ( UnityEngine.Object obj, bool goDelete )
	{
		Component com = obj as Component;
		// Resolves to the owning GameObject whether given a component or a GameObject, then calls
		// Release on and destroys every component on it and its descendants, inactive ones
		// included. Types carrying RequireComponent go first and the rest after, so dependents are
		// removed before what they require; goDelete also destroys the GameObject.
		GameObject go = com ? com.gameObject : obj as GameObject;
		if ( !go ) {
			return;
		}

		List<Component> list1 = new List<Component>( go.GetComponentsInChildren<Component>( true ) );
		int i;
		int n = list1.Count;
		List<Component> list2 = new List<Component>( n );
		for ( i = 0; i < n; ++ i ) {
			Component com1 = list1[ i ];
			// The component that was passed in skips the attribute check and so stays in the later
			// group.
			if ( com1.Equals( com ) ) {
				continue;
			}
			Type t1 = com1.GetType();
			// Only the exact Transform type is excluded; the Transforms stay on their objects.
			if ( m_TypeTransform.Equals( t1 ) ) {
				//	変換情報は除く
				list1.RemoveAt( i );
				-- i;
				-- n;
				continue;
			}
			else {
				object[] attrs = t1.GetCustomAttributes( true );
				foreach ( object at in attrs ) {
					if ( !m_TypeRequireComponent.Equals( at.GetType() ) ) {
						continue;
					}
					list2.Add( com1 );
					list1.RemoveAt( i );
					-- i;
					-- n;
					break;
				}
			}
		}

		string s = string.Empty;

		for ( i = 0, n = list2.Count; i < n; ++ i ) {
			Component c = list2[ i ];
			Type t = c.GetType();
			s = s + t.Name + "\n";
			CallRelease( c, t );
			DeleteObject( c, true );
		}
		list2.Clear();

		s = string.Empty;

		for ( i = 0, n = list1.Count; i < n; ++ i ) {
			Component c = list1[ i ];
			Type t = c.GetType();
			s = s + t.Name + "\n";
			CallRelease( c, t );
			DeleteObject( c, true );
		}
		list1.Clear();

		if ( goDelete ) {
			DeleteObject( go, true );
		}
	}

	public static bool HasSpecificType ( Type srcType, Type targetType )
	{
		List<Type> nestChecker = new List<Type>();
		// Searches the fields of srcType, static ones included, and recursively the fields of
		// their types for one whose type, after unwrapping arrays and lists, equals targetType
		// exactly. nestChecker holds every type already visited, so self-referencing or cyclic
		// types end.
		return hasSpecificType( srcType, targetType, nestChecker );
	}
	private static bool hasSpecificType( Type srcType, Type targetType, List<Type> nestChecker )
	{
		bool result = false;

		if ( !nestChecker.Contains( srcType ) ) {
			nestChecker.Add( srcType );

			BindingFlags bindAtr = m_BindingFlagsBase | BindingFlags.Static;
			FieldInfo[] fis = srcType.GetFields( bindAtr );
			Type type;
			Type[] args;
			foreach ( FieldInfo fi in fis ) {
				type = fi.FieldType;
				bool isContinue = type.IsArray || m_ListType.IsAssignableFrom( type );
				if ( isContinue ) {
					// Unwraps nested arrays and lists down to the innermost element type; a
					// non-generic list such as ArrayList becomes System.Object, and a generic list
					// without arguments stays as it is.
					do {
						if ( type.HasElementType ) {
							type = type.GetElementType();
						}
						else if ( type.IsGenericType ) {
							args = type.GetGenericArguments();
							if ( args.Length <= 0 ) {
								break;
							}
							type = args[ 0 ];
						}
						else {
							type = typeof( System.Object );
							break;
						}
						isContinue = type.IsArray || m_ListType.IsAssignableFrom( type );
					} while ( isContinue );
				}

				result = type == targetType;
				if ( result ) {
					break;
				}
				if ( nestChecker.Contains( type ) ) {
					continue;
				}
				result = hasSpecificType( type, targetType, nestChecker );
				if ( result ) {
					break;
				}
			}
		}

		return result;
	}

	public static bool HasElementType ( Type type )
	{
		// True for arrays and for any type implementing the non-generic IList.
		bool hasElement = type.IsArray;
		if ( !hasElement ) {
			hasElement = m_ListType.IsAssignableFrom( type );
		}
		return hasElement;
	}

	public static Type GetElementType ( Type objType, object obj )
	{
		// Unwraps recursively, so List<int[]> resolves to int. A non-generic list uses the runtime
		// type of its first element, or System.Object when the list is null, empty or starts with
		// null; any other type is returned unchanged.
		Type type = objType;
		if ( objType.IsArray ) {
			if ( objType.HasElementType ) {
				type = objType.GetElementType();
			}
			type = GetElementType( type, obj );
		}
		else if ( m_ListType.IsAssignableFrom( objType ) ) {
			Type elemType = objType;
			object elemData = obj;

            if (objType.IsGenericType) {
				Type[] args = objType.GetGenericArguments();
				if ( args.Length > 0 ) {
					elemType = args[ 0 ];
				}
			}
			else {
				elemType = typeof( System.Object );
				if ( obj != null ) {
					System.Collections.IList list = obj as System.Collections.IList;
					int count = GetValidCount( list );
					if ( count > 0 ) {
						elemData = list[ 0 ];
						if ( elemData != null ) {
							elemType = elemData.GetType();
						}
					}
				}
			}

			type = GetElementType( elemType, elemData );
		}

		return type;
	}

	public static int CopySerializableField( Type srcType, object src, object dst )
	{
		int count = 0;

		// Returns the number of members copied. Material and Animation are handled whole by
		// CopyUnitySerializableField, and a non-zero count there skips the general copy below.
		if ( src == null || dst == null ) {
			return count;
		}

		count = CopyUnitySerializableField( srcType, src, dst );
		if ( count > 0 ) {
			return count;
		}

		BindingFlags bindAtr = m_BindingFlagsBase;
		FieldInfo[] fis = srcType.GetFields( bindAtr );

		Type type;
		object copyData;
		Array copyArray = null;
		object[] attrs;

        List<FieldInfo> fieldInfos = new List<FieldInfo>(fis);
        for (int i = 0, imax = fieldInfos.Count; i < imax; ++i)
        {
            FieldInfo fi = fieldInfos[i];
            // IsSerialized filters the type; public fields are then skipped only when marked
            // NonSerialized, and non-public ones are copied only with SerializeField.
            type = IsSerialized(fi.FieldType);
			if ( type == null ) {
				continue;
			}

			if ( fi.IsPublic ) {
				if ( fi.IsNotSerialized ) {
					continue;
				}
			}
			else {
				Type attrType = typeof( SerializeField );
				attrs = fi.GetCustomAttributes( true );
				bool found = false;
				foreach ( object oa in attrs ) {
					found = attrType.Equals( oa.GetType() );
					if ( found ) {
						break;
					}
				}
				if ( !found ) {
					continue;
				}
			}

            copyData = fi.GetValue(src);
			// Arrays are duplicated so dst never shares an array instance with src; element
			// objects are still shared references.
			if ( DuplicateArray( ref copyArray, copyData ) ) {
				copyData = copyArray;
			}

            fi.SetValue(dst, copyData);

			++ count;
		}

		bindAtr = ( BindingFlags )( BindingFlags.Public | BindingFlags.Instance );
		List<PropertyInfo> pis = new List<PropertyInfo>( srcType.GetProperties( bindAtr ) );
		// Drops properties IsIgnoreCopyProperty rejects, stepping the index back after each
		// removal.
		for ( int i1 = 0, imax = pis.Count; i1 < imax; ++ i1 ) {
			PropertyInfo pi = pis[ i1 ];
			if ( !IsIgnoreCopyProperty( pi ) ) {
				continue;
			}
			pis.RemoveAt( i1 );
			-- i1;
			-- imax;
		}

		// Material and mesh style pairs are copied here and removed from pis, and are not added to
		// count.
		CheckCopySharedProperty( src, dst, pis );

		for ( int i1 = 0, imax = pis.Count; i1 < imax; ++ i1 ) {
			PropertyInfo pi = pis[ i1 ];
			type = IsSerialized( pi.PropertyType );
            if (type == null)
            {
                continue;
            }
			copyData = pi.GetValue( src, null );
			pi.SetValue( dst, copyData, null );
			++ count;
		}

		return count;
	}

	private static bool IsIgnoreCopyProperty ( PropertyInfo pi )
	{
		// Rejects properties missing a getter or setter, and name, hideFlags, active, tag and
		// useGUILayout, each matched on both name and type.
		if ( !pi.CanWrite || !pi.CanRead ) {
			return true;
		}

		Type type = pi.PropertyType;
		string name = pi.Name;

		if ( typeof( string ).Equals( type ) && "name".Equals( name ) ) {
			return true;
		}

		if ( typeof( HideFlags ).Equals( type ) && "hideFlags".Equals( name ) ) {
			return true;
		}

		if ( typeof( bool ).Equals( type ) && "active".Equals( name ) ) {
			return true;
		}

		if ( typeof( string ).Equals( type ) && "tag".Equals( name ) ) {
			return true;
		}

		if ( typeof( bool ).Equals( type ) && "useGUILayout".Equals( name ) ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Cached types compared by ReleaseAndDelete and the reflection walkers.
	/// </summary>
	private static readonly System.Type m_TypeRequireComponent = typeof( RequireComponent );
	private static readonly System.Type m_TypeTransform = typeof( Transform );
	private static readonly System.Type m_ListType =	typeof( System.Collections.IList );
	private static System.Type IsSerialized( System.Type type )
	{
		// Returns the type to copy, or null to skip: the element type for one-dimensional arrays,
		// null for jagged or multi-dimensional arrays, IList implementers, and primitives other
		// than int, float and bool. The primitive test looks at the field's own type, so byte[]
		// passes as byte.
		Type serialized = type;

		if ( type.IsArray ) {
			if ( type.HasElementType ) {
				serialized = type.GetElementType();
			}

			int rank = type.GetArrayRank();
			if ( serialized.IsArray || rank > 1 ) {
				return null;
			}
		}

		if ( m_ListType.IsAssignableFrom( serialized ) ) {
			return null;
		}

		if ( type.IsValueType && type.IsPrimitive ) {
			if ( type != typeof( int ) && type != typeof( float ) && type != typeof( bool ) ) {
				return null;
			}
		}

		return serialized;
	}

	/// <summary>
	/// Property type plus the names of its per-object and shared accessors.
	/// </summary>
	private struct SharedType
	{
		public System.Type _type;
		public string _normal;
		public string _shared;
		public SharedType ( System.Type type, string normal, string shared )
		{
			_type = type;
			_normal = normal;
			_shared = shared;
		}
	}

	/// <summary>
	/// Material and PhysicMaterial use the same property names, so CheckCopySharedProperty tells
	/// them apart by type.
	/// </summary>
	private static readonly SharedType[] m_SharedData = new SharedType[]	{
		new SharedType( typeof( Material ), "material", "sharedMaterial" ),
		new SharedType( typeof( Mesh ), "mesh", "sharedMesh" ),
		new SharedType( typeof( PhysicMaterial ), "material", "sharedMaterial" ),
	};

	private static int CheckCopySharedProperty( object src, object dst, List<PropertyInfo> list )
	{
		// For each entry whose two properties both appear with the exact type, removes them from
		// the list and copies the shared getter's value through the per-object setter, so the
		// per-object getter is never read and neither property is copied again later. Returns the
		// number of pairs copied.
		PropertyInfo pi, pi_normal, pi_shared;
		System.Type type;
		string name;
		object data;

		int count = 0;

		foreach ( SharedType st in m_SharedData ) {
            bool found = false;
            pi_shared = null;
            pi_normal = null;
			for (int i = 0, imax = list.Count; i < imax; ++i) {
				pi = list[ i ];
				type = pi.PropertyType;
				if ( type != st._type ) {
					continue;
				}

				name = pi.Name;
				if ( pi_normal == null && st._normal.Equals( name ) ) {
					pi_normal = pi;
				}
				else if ( pi_shared == null && st._shared.Equals( name ) ) {
					pi_shared = pi;
				}

				found = pi_normal != null && pi_shared != null;
				if ( found ) {
					break;
				}
			}

			if ( !found ) {
				continue;
			}

			list.Remove( pi_normal );
			list.Remove( pi_shared );

			data = pi_shared.GetValue( src, null );
			pi_normal.SetValue( dst, data, null );
			++ count;
		}

		return count;
	}

	public static int CopyUnitySerializableField( Type type, object src, object dst )
	{
		// Returns 1 when one of the two special types was copied, 0 otherwise so the caller falls
		// back to field copying.
		int count = 0;

		if ( typeof( Material ).Equals( type ) ) {
			Material from = src as Material;
			Material to   = dst as Material;
			if ( from && to ) {
				to.CopyPropertiesFromMaterial( from );
				return 1;
			}
		}
		else if ( typeof( UnityEngine.Animation ).Equals( type ) ) {
			UnityEngine.Animation from = src as UnityEngine.Animation;
			UnityEngine.Animation to   = dst as UnityEngine.Animation;
			if ( from && to ) {
				foreach ( AnimationState st in from ) {
					// Each clip is added under its state's name; clips already on dst are kept.
					to.AddClip( st.clip, st.name );
				}
				return 1;
			}
		}

		return count;
	}

	public static bool DuplicateArray ( ref Array dstTbl, object src )
	{
		// Returns false and leaves dstTbl untouched when src is null or not an array. Otherwise
		// dstTbl becomes a new array of the same element type and dimensions; elements are copied
		// by reference, except nested arrays, which are duplicated recursively, and nulls stay as
		// defaults.
		bool can = src != null;

        if (can) {
			Type type = src.GetType();
			can = type.IsArray;
			if ( can ) {
				Array srcTbl = src as Array;
				int rank = srcTbl.Rank;
				int i, length, total;
				int[] lengths = new int[ rank ];
				int[] indexes = new int[ rank ];

                // total starts at -1, so a zero-length one-dimensional array skips the copy loop
                // entirely.
                for (i = 0, total = -1; i < rank; ++i) {
					length = srcTbl.GetLength( i );
					total += length;
					lengths[ i ] = length;
					indexes[ i ] = 0;
				}
				type = type.GetElementType();

                dstTbl = Array.CreateInstance(type, lengths);

				object copyData;
				Array copyArray = null;
				bool elemIsArray = type.IsArray;

                //	多次元数を配列の行列で移動
                for (i = total; i >= 0; )
                {
                    copyData = srcTbl.GetValue(indexes);
                    if (copyData != null)
                    {
                        if (elemIsArray)
                        {
                            can |= DuplicateArray(ref copyArray, copyData);
                            copyData = copyArray;
						}
                        dstTbl.SetValue(copyData, indexes);
					}

					// Advances the indexes like an odometer with the last dimension fastest: a 2×2
					// array visits (0,0), (0,1), (1,0), (1,1). The first dimension is never reset,
					// so its overflow leaves i at -1, which ends the outer loop sharing the same
					// variable.
					for ( i = rank - 1; i >= 0; -- i ) {
						if ( ++ indexes[ i ] < lengths[ i ] ) {
							break;
						}

						if ( i > 0 ) {
							indexes[ i ] = 0;
						}
					}
				}
			}
		}

		return can;
	}

	public static GameObject GetInstanceCopy ( GameObject src, Transform parent, bool withChildren )
	{
		// Builds a new GameObject with src's name and active state, placed under parent; the
		// Transform branch copies pose, tag, layer, hideFlags and isStatic, and every other
		// component is added by type and filled by CopySerializableField. A component AddComponent
		// cannot create is skipped, and null src returns null.
		GameObject go = null;

		if ( src ) {
			go = new GameObject( src.name );

            if (go) {
				bool active = src.activeSelf;
				if ( go.activeSelf != active ) {
					go.SetActive( active );
				}

				Component[] list = src.GetComponents<Component>();
				int copyCount;
				Type type;
				Transform t0, t1;
				Component c1;
				foreach ( Component c0 in list ) {
					type = c0.GetType();
					if ( typeof( Transform ).Equals( type ) ) {
						t0 = src.transform;
						c1 = t1 = go.transform;
						// The parent is set before the world position and rotation so the
						// placement holds; localScale is copied as is, so different parent scales
						// change the world size.
						t1.parent = parent;
						t1.position = t0.position;
						t1.rotation = t0.rotation;
						t1.localScale = t0.localScale;
						go.tag = src.tag;
						go.layer = src.layer;
                        go.hideFlags = src.hideFlags;
						go.isStatic = src.isStatic;
					}
					else {
						c1 = go.AddComponent( type );
						if ( !c1 ) {
							continue;
						}

						copyCount = CopySerializableField( type, c0, c1 );
						if ( copyCount <= 0 ) {
							continue;
						}
					}
				}

				// Children are copied recursively under the new object, keeping the hierarchy
				// shape.
				if ( withChildren ) {
					t0 = src.transform;
					t1 = go.transform;
					foreach ( Transform t in t0 ) {
						GetInstanceCopy( t.gameObject, t1, withChildren );
					}
				}
			}
		}

		return go;
	}

	public static void CollectReferenceObject ( object obj, List<UnityEngine.Object> collector )
	{
		// Starts the walk with Behaviour, GameObject and Transform as the types to collect.
		collectReferenceObject( obj, m_FindType, collector );
	}

	private static readonly Type[] m_FindType = new Type[]	{
		typeof( Behaviour ),
		typeof( GameObject ),
		typeof( Transform ),
	};

	private static bool collectReferenceObject ( object obj, Type[] collectTarget, List<UnityEngine.Object> collector )
	{
		// Types known to CollectUnityReferenceObject are handled there and not walked. Other
		// classes are collected and walked only when they match a target type; non-primitive
		// structs are walked without being collected.
		bool added = false;
		if ( obj == null ) {
			return added;
		}

		added = CollectUnityReferenceObject( obj, collector );

		if ( added ) {
			return added;
		}

		Type type  = obj.GetType();

		int i, n = collectTarget.Length;
		bool found = false;
		if( type.IsClass ) {
			//	クラス
			UnityEngine.Object uObj = obj as UnityEngine.Object;
			for( i = 0; i < n; ++i ) {
				if( !collectTarget[ i ].IsAssignableFrom( type ) ) {
					continue;
				}

				// Fields are walked only when the object was newly added; one already in collector
				// is not revisited, which ends reference cycles.
				added = found = !collector.Contains( uObj );
				if ( found ) {
					collector.Add( uObj );
				}

				break;
			}
		}
		else if( type.IsValueType ) {
			//	構造体
			found = !type.IsPrimitive;
		}

		if( !found ) {
			return added;
		}

		BindingFlags bindAtr = m_BindingFlagsBase | BindingFlags.Static;
		List<FieldInfo> list = new List<FieldInfo>( type.GetFields( bindAtr ) );

		FieldInfo fi;
		Type fieldType;
		object fieldData;
		for ( int i1 = 0, imax = list.Count; i1 < imax; ++ i1 ) {
			fi = list[ i1 ];
			fieldType = fi.FieldType;
			fieldData = fi.GetValue( obj );

			// Skips null values, static fields of a struct holding that same struct type, which
			// would recurse without end, and fields that refer back to obj.
			found = fieldData != null && !( fi.IsStatic && type.IsValueType && fieldType == type );
			if ( found ) {
				//	データ本体なら除く
				found = !obj.Equals( fieldData );
			}

			if ( found ) {
				// The field's element type decides what follows; enum values are dropped.
				fieldType = GetElementType( fieldType, fieldData );

				found = !fieldType.IsEnum;
			}

			if ( found ) {
				if ( fieldType.IsClass ) {
					//	クラス
					found = ( typeof( Component ).Equals( fieldType ) );	//	型指定無しなら追う
					// Class fields of other types are dropped, so a field typed Renderer is not
					// followed here.
					if ( !found ) {
						for ( i = 0; i < n; ++ i ) {
							found = collectTarget[ i ].IsAssignableFrom( fieldType );
							if ( found ) {
								break;
							}
						}
					}
				}
				else if( fieldType.IsValueType ) {
					//	構造体
					found = !fieldType.IsPrimitive;
				}
				else {
					// Types that are neither class nor value type, such as interfaces, are
					// dropped.
					found = false;
					Debug.LogError( string.Format("") );
				}
			}

			if ( found ) {
				continue;
			}

			list.RemoveAt( i1 );
			-- i1;
			-- imax;
		}

		list.Capacity = list.Count;

		//	値型
		for ( i = 0, n = list.Count; i < n; ++ i ) {
			fi = list[ i ];
			fieldType = fi.FieldType;
			// Single-valued fields are walked and removed in this pass, so the next loop only sees
			// arrays and lists.
			if ( HasElementType( fieldType ) ) {	
				continue;
			}

			fieldData = fi.GetValue( obj );
			added |= collectReferenceObject( fieldData, collectTarget, collector );

			list.RemoveAt( i );
			-- i;
			-- n;
		}

		//	配列型
		for ( i = 0, n = list.Count; i < n; ++ i ) {
			fi = list[ i ];
			fieldType = fi.FieldType;
			fieldData = fi.GetValue( obj );
			added |= CollectArrayElement( fieldData, fieldType, collectTarget, collector );
		}
		
		list.Clear();

		return added;
	}

	private static bool CollectArrayElement ( object baseArray, Type arrayType, Type[] collectTarget, List<UnityEngine.Object> collector  )
	{
		// Walks the elements of an array or IList and passes each non-null one on to
		// collectReferenceObject, or back here when the element is itself a collection; element
		// types that are primitive are not walked.
		bool added = false;

		if ( baseArray != null ) {
			Type elemType = typeof( object );
			bool isGeneric = arrayType.IsGenericType;
			if ( isGeneric ) {
				Type[] args = arrayType.GetGenericArguments();
				if ( args.Length <= 0 ) {
					return false;
				}
				elemType = args[ 0 ];
			}
			else if ( arrayType.HasElementType ) {
				elemType = arrayType.GetElementType();
			}

			// hasElem decides between recursing as a collection or as an object; contextual
			// requires an element type that could hold references.
			bool hasElem = HasElementType( elemType );
			bool contextual = HasElementType( elemType );
			contextual |= elemType.IsClass;
			contextual |= elemType.IsValueType && !elemType.IsPrimitive;

			if ( contextual ) {
				if ( arrayType.IsArray ) {
					Array array = baseArray as Array;
					int rank = array.Rank;
					// Arrays of more than three dimensions are not walked.
					if ( rank > 3 ) {
						return false;	//	Multi dimensional依らないなら抜ける
					}

					int i, length, total = 0;
					int[] lengths = new int[ rank ];
					int[] indexes = new int[ rank ];

					for ( i = 0, total = -1; i < rank; ++ i ) {
						total += length = array.GetLength( i );
						lengths[ i ] = length;
						indexes[ i ] = 0;
					}

					object data;
					//	多次元数を配列の行列で移動
					for ( i = total; i >= 0; ) {
						// Same odometer walk over every index as in DuplicateArray.
						data = array.GetValue( indexes );
						if ( data != null ) {
							if ( hasElem ) {
								added |= CollectArrayElement( data, elemType, collectTarget, collector );
							}
							else {
								added |= collectReferenceObject( data, collectTarget, collector );
							}
						}

						for ( i = rank - 1; i >= 0; -- i ) {
							if ( ++ indexes[ i ] < lengths[ i ] ) {
								break;
							}

							if ( i > 0 ) {
								indexes[ i ] = 0;
							}
						}
					}
				}
				//	リスト
				else if( m_ListType.IsAssignableFrom( arrayType ) ) {
					System.Collections.IList list = baseArray as System.Collections.IList;

					int i;
					int num = list.Count;
					object data;
					for ( i = 0; i < num; ++ i ) {
						data = list[ i ];
						if ( data == null ) {
							continue;	//	空っぽの要素も含めて回収する処理だったので用途によっては分ける
						}
						// A non-generic list takes each element's runtime type, since its declared
						// element type is unknown.
						if ( !isGeneric ) {
							elemType = data.GetType();
							hasElem  = HasElementType( elemType );
						}
						if ( hasElem ) {
							added |= CollectArrayElement( data, elemType, collectTarget, collector );
						}
						else {
							added |= collectReferenceObject( data, collectTarget, collector );
						}
					}
				}
			}
		}

		return added;
	}

	public static bool SetSingleton<T>( ref T staticMember, T obj )
	{
		// Stores obj when staticMember is empty or already holds obj, and returns true when a
		// different instance is already stored, leaving it in place. First call with A returns
		// false and stores A; a later call with B returns true and keeps A. A non-Unity or
		// destroyed obj returns false without storing.
		UnityEngine.Object uObj = obj as UnityEngine.Object;
		if ( !uObj ) {
			return false;
		}

		//	シーンを切り替えても残るGameObjectがResourcesの上書きで消されないように複数生成を制限
		bool isAppend = staticMember != null;
		if ( isAppend ) {
			isAppend = !object.ReferenceEquals( uObj, staticMember );
		}

		if ( !isAppend ) {
			staticMember = obj;
		}

		return isAppend;
	}

	public static bool Bezier3( ref Vector2 result, Vector2[] point, float t )
	{
		//	点が４つでないと正しく曲線を構成出来ない
		int length = point.Length;
		// Fewer than four points leave result unchanged and return false; points past the fourth
		// are ignored.
		if ( length < 4 ) {
			return false;
		}

		//	t をcl mp
		t = Mathf.Clamp01( t );

		//	3ベジエ計算
		float T1 = Mathf.Pow( 1.0f - t, 3 );
		// Cubic Bernstein weights summing to 1: t = 0.5 gives 0.125, 0.375, 0.375, 0.125.
		float T2 = Mathf.Pow( 1.0f - t, 2 ) * t * 3.0f;
		float T3 = ( 1.0f - t ) * Mathf.Pow( t, 2 ) * 3.0f;
		float T4 = Mathf.Pow( t, 3 );

		result = point[ 0 ] * T1 + point[ 1 ] * T2 + point[ 2 ] * T3 + point[ 3 ] * T4;

		return true;
	}

    public static List<GameObject> CollectHierarchyRootGameObjects(bool withInactive = false) {
        // Same search as CollectAllGameObjects, keeping only objects without a parent.
        List<GameObject> results = CollectAllGameObjects(withInactive, true);
        return results;
    }

    public static List<GameObject> CollectAllGameObjects(
        bool withInactive = false,
        bool isRootOnly = false)
    {
        GameObject[] tbl;
        // FindObjectsOfTypeAll also returns inactive objects and objects outside the loaded
        // scenes, so those results are filtered by IsUsersInstance; FindObjectsOfType returns
        // active objects only.
        if (withInactive) {
            tbl = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        }
        else {
            tbl = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        }
        List<GameObject> list = new List<GameObject>(tbl.Length);
        for (int i = 0, total = tbl.Length; i < total; ++i) {
            GameObject go = tbl[i];
            // Slots are nulled as they are read, and duplicates are dropped through Contains.
            tbl[i] = null;

            if (isRootOnly && go.transform.parent) {
                continue;
            }
            if (withInactive) {
                if (!IsUsersInstance(go)) {
                    continue;
                }
            }
            if (list.Contains(go)) {
                continue;
            }
            list.Add(go);
        }
        list.Capacity = list.Count;
        return list;
    }

    public static bool IsUsersInstance(UnityEngine.Object uo)
    {
        bool result = false;
        return result;
    }

    // 自身以外に何も含まない空っぽのGameObject?
    public static bool IsEmptyGameObject(GameObject go) {
        // Removes the Transform, so the result is true when the object carries no other component.
        List<Component> list = new List<Component>(go.GetComponents<Component>());
        list.Remove(go.transform);
        return list.Count <= 0;
    }

	/// <summary>
	/// Orders Unity objects by name, then by type name on a tie; nulls come before non-null values,
	/// and the reverse flag negates the result.
	/// </summary>
	public class CompareName<T> : IComparer<T>
	{
		private bool _isReverse;

		public CompareName ()
		{
			_isReverse = false;
		}

		public CompareName ( bool isReverse )
		{
			_isReverse = isReverse;
		}

		public int Compare ( T x, T y )
		{
			int result = 0;
			UnityEngine.Object ux = x as UnityEngine.Object;
			UnityEngine.Object uy = y as UnityEngine.Object;
			bool f2 = uy != null;
			if ( ux != null ) {
				if ( f2 ) {
					result = ux.name.CompareTo( uy.name );
					if ( result == 0 ) {
						result = ux.GetType().Name.CompareTo( uy.GetType().Name );
					}
				}
				else {
					result = 1;
				}
			}
			else if ( f2 ) {
				result = -1;
			}

			if( _isReverse ) {
				result = -result;
			}
			return result;
		}
	}


	/// <summary>
	/// Keeps a DateTime in three serialized ints: _Date holds the year, month and day and _Time the
	/// hours, minutes and seconds, each decimal digit stored as one hex nibble, and _ModTick the
	/// ticks below a second. The split fields are NonSerialized and are rebuilt from _Date and
	/// _Time when needed.
	/// </summary>
	[Serializable] public class SerializeDataTime
	{
		public int _Date;
		public int _Time;
		public int _ModTick;

		[NonSerialized] public System.Int16 _Year;
		[NonSerialized] public System.Byte _Month;
		[NonSerialized] public System.Byte _Day;
		[NonSerialized] public System.Byte _Hour;
		[NonSerialized] public System.Byte _Minute;
		[NonSerialized] public System.Byte _Second;
		/// <summary>
		/// Whether the split fields match the packed ints; Set clears it at its end, so a later Get
		/// rebuilds them through RestoreBCD.
		/// </summary>
		private bool _isValid;

		public SerializeDataTime()
		{
			// Starts from the default DateTime value.
			Set( new System.DateTime() );
		}

		public SerializeDataTime ( System.DateTime dt )
		{
			Set( dt );
		}

		//	保存データ復元
		private void RestoreBCD ()
		{
			string bcd;

			// Printing as hex gives back the decimal digit string, so a month stored as nibbles
			// 0x12 reads as "12" and parses to 12.
			bcd = _Date.ToString( "x08" );	//	年月日
			_Year  = ( System.Int16 ) int.Parse( bcd.Substring( 0, 4 ) );
			_Month = ( System.Byte ) int.Parse( bcd.Substring( 4, 2 ) );
			_Day   = ( System.Byte ) int.Parse( bcd.Substring( 6, 2 ) );

			// Six hex digits give the hour, minute and second pairs.
			bcd = _Time.ToString( "x06" );	//	時分秒
			_Hour   = ( System.Byte ) int.Parse( bcd.Substring( 0, 2 ) );
			_Minute = ( System.Byte ) int.Parse( bcd.Substring( 2, 2 ) );
			_Second = ( System.Byte ) int.Parse( bcd.Substring( 4, 2 ) );

			_isValid = true;
		}

		//	日付データのエンコード
		public void Set ( System.DateTime dt )
		{
			//	現在時刻確認用
			_Year = (System.Int16)dt.Year;
			_Month = (System.Byte)dt.Month;
			_Day = (System.Byte)dt.Day;
			_Hour = (System.Byte)dt.Hour;
			_Minute = (System.Byte)dt.Minute;
			_Second = (System.Byte)dt.Second;
			_isValid = true;

			//	年月日をBCDに変換
			string bcd = dt.Year.ToString( "D04" ) + dt.Month.ToString( "D02" ) + dt.Day.ToString( "D02" );
			// The decimal digit text is parsed as hex so each digit takes one nibble.
			_Date = int.Parse( bcd, System.Globalization.NumberStyles.HexNumber );	//	そのまま１６進数表記にする

			//	時分秒をBCDに変換
			bcd = dt.Hour.ToString( "D02" ) + dt.Minute.ToString( "D02" ) + dt.Second.ToString( "D02" );
			// Hour 23, minute 5, second 9 give the text "230509", stored as 0x230509.
			_Time = int.Parse( bcd, System.Globalization.NumberStyles.HexNumber );

			//	ミリ秒以下を摘出するためにミリ秒以下を省いたDataTime型内で(100ナノ秒)表記で差分を取得
			System.DateTime withoutMod = GetNoMod();
			// The offset within the second in 100-nanosecond ticks: 0.25 s past the whole second
			// is 2,500,000.
			long tickMod = dt.Ticks;
			tickMod -= withoutMod.Ticks;
			_ModTick = ( int ) tickMod;
			_isValid = false;
		}

		//	ミリ秒以下を摘出する前の値を取得
		private System.DateTime GetNoMod ()
		{
			System.DateTime withoutMod;
			// A _Date of zero or below falls back to the default DateTime.
			if( _Date <= 0 ) {
				withoutMod = new System.DateTime();	//	デフォルト設定なら年月日を取得しない
			}
			else {
				// After deserialization only the int fields hold data, so the split fields are
				// rebuilt before building the DateTime.
				if ( !_isValid ) {
					//	FromBinary対策
					RestoreBCD();
				}
				withoutMod = new System.DateTime( _Year, _Month, _Day, _Hour, _Minute, _Second );
			}
			//	ミリ秒が端数になるので除いた基準時刻を作成
			return withoutMod;
		}

		//	エンコードしたセーブデータをDataTime型で返す
		public System.DateTime Get ()
		{
			//	ミリ秒以下を摘出する前の基準値を取得
			long tick = GetNoMod().Ticks;
			//	(100ナノ秒)をそのまま加算
			tick += _ModTick;
			// The whole-second base plus the stored sub-second ticks brings back the full
			// precision of the DateTime passed to Set.
			return new System.DateTime( tick );
		}
	}
}
