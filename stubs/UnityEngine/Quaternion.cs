// Stand-in for Unity's UnityEngine.Quaternion: a rotation, built from Euler angles in degrees (Unity's Z, then X, then Y order) and applied to vectors and other rotations.
using System;

namespace UnityEngine {
    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Rotation by z degrees around Z, then x around X, then y around Y (Unity's convention): qY * qX * qZ.
        public static Quaternion Euler(float x, float y, float z) {
            const double half_deg_to_rad = Math.PI / 360.0;
            double hx = x * half_deg_to_rad, hy = y * half_deg_to_rad, hz = z * half_deg_to_rad;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) {
            return Euler(euler.x, euler.y, euler.z);
        }

        // The angles (degrees, each in [0, 360)) that Euler turns back into this rotation.
        public Vector3 eulerAngles {
            get {
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                if (n == 0.0) return Vector3.zero;
                double s = 2.0 / n;
                // Rotation matrix entries (row, column) of R = Ry * Rx * Rz.
                double m00 = 1.0 - s * (qy * qy + qz * qz);
                double m02 = s * (qx * qz + qw * qy);
                double m10 = s * (qx * qy + qw * qz);
                double m11 = 1.0 - s * (qx * qx + qz * qz);
                double m12 = s * (qy * qz - qw * qx);
                double m20 = s * (qx * qz - qw * qy);
                double m22 = 1.0 - s * (qx * qx + qy * qy);

                double sin_x = -m12;
                double ax, ay, az;
                if (sin_x >= 0.999999) {
                    // Looking straight down or up: only y + z or y - z is known, take z = 0.
                    ax = Math.PI / 2.0;
                    ay = Math.Atan2(-m20, m00);
                    az = 0.0;
                } else if (sin_x <= -0.999999) {
                    ax = -Math.PI / 2.0;
                    ay = Math.Atan2(-m20, m00);
                    az = 0.0;
                } else {
                    ax = Math.Asin(sin_x);
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
            }
        }

        static float Degrees360(double radians) {
            double d = radians * (180.0 / Math.PI) % 360.0;
            if (d <= 0.0) d += 360.0; // also turns -0 into 0 (via 360)
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        // Rotation rhs followed by rotation lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // The point rotated by the rotation.
        public static Vector3 operator *(Quaternion rotation, Vector3 point) {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }
    }
}
